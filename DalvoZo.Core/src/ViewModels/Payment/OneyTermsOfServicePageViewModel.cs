/*
 * Holds terms-of-service text in a bindable Terms property; each assignment raises PropertyChanged
 * so a bound view shows the new text.
 */
namespace DalvoZo.Core.ViewModels.Payment
{
    public sealed class OneyTermsOfServicePageViewModel : BaseViewModel
    {
        private string terms;

        public OneyTermsOfServicePageViewModel() 
            : base(hasNoInternetContent: true)
        {
            
        }
        public string Terms
        {
            get => terms;
            set
            {
                terms = value;
                OnPropertyChanged();
            }
        }
    }
}
