/*
 * Creates the installment details page for a given product price. The price is stored on the bound
 * view model before the XAML loads, and the layout is then adjusted for the status bar. While the
 * page disappears it ignores touches, and OnAppearing turns input back on.
 */
using DalvoZo.Core.ViewModels.Payment;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OneyInstallmentDetailsPage : BaseContentPage<OneyInstallmentDetailsPageViewModel>
    {
        public OneyInstallmentDetailsPage(decimal productPrice)
        {
            ((OneyInstallmentDetailsPageViewModel)this.BindingContext).ProductPrice = productPrice;

            InitializeComponent();
            ResolveStatusBarHeight();
        }

        protected override void OnDisappearing()
        {
            base.InputTransparent = true;
            base.OnDisappearing();
        }
    }
}
