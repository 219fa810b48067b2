using DalvoZo.Core.CommonUtils;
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

        protected override async void OnAppearing()
        {
            base.IsVisible = true;
            await TaskExtensions.DoAfterThen(10,
                () =>
                {
                    base.InputTransparent = false;
                },
                () =>
                {
                    this.NavigationBar.HeightRequest = DeviceDisplay.MainDisplayInfo.Height > CommonUtils.Constants.Various.MaximumHeightForDisplaySmallButtons
                        ? 80 + CommonUtils.Constants.Various.StatusBarHeight
                        : 60 + CommonUtils.Constants.Various.StatusBarHeight;
                });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.InputTransparent = true;
            base.OnDisappearing();
        }
    }
}
