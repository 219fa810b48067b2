namespace DalvoZo.Core.ViewModels.Common
{
    /// <inheritdoc />
    /// <summary>
    /// Page view model.
    /// </summary>
    public sealed class UnitedForMelradorPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UnitedForMelradorPageViewModel() : base(true)
        {
        }
    }
}
