/*
 * Has no state or commands of its own; it only passes hasNoInternetContent: true to BaseViewModel.
 */
namespace DalvoZo.Core.ViewModels.Payment
{
    public sealed class RedirectForPaymentPageViewModel : BaseViewModel
    {
        public RedirectForPaymentPageViewModel() 
            : base(hasNoInternetContent: true)
        {
            
        }
    }
}
