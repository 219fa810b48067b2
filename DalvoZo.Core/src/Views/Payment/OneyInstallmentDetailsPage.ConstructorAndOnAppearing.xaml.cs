/*
 * Builds the installment details page from XAML. Each time the page appears, input is turned back
 * on, and the view model is initialized when it is not yet initialized or when it allows repeated
 * initialization.
 */
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Payment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    public sealed partial class OneyInstallmentDetailsPage : BaseContentPage<OneyInstallmentDetailsPageViewModel>
    {
        public OneyInstallmentDetailsPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            InputTransparent = false;

            if (BindingContext is BaseViewModel vm && (!vm.IsInitialized || (vm.IsInitialized && vm.MultipleInitializations)))
                await vm.InitializeAsync();
        }
    }
}
