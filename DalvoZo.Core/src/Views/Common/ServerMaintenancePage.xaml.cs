/*
 * Shows a maintenance page whose back button closes the whole app instead of navigating back, and
 * which initializes its view model when it appears. On iOS, when no main navigation exists yet, it
 * records the bottom safe-area inset and lifts the button frame above it.
 */
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ServerMaintenancePage : BaseContentPage<ServerErrorPageViewModel>
    {
        private readonly ICloseApplicationService closeApplicationService;

        public ServerMaintenancePage()
        {
            InitializeComponent();
            closeApplicationService = DependencyService.Resolve<ICloseApplicationService>();
        }

        protected override bool OnBackButtonPressed()
        {
            // Closing is deferred to the main thread, and returning true at once tells the
            // platform the back press is already handled.
            Device.BeginInvokeOnMainThread(() =>
           {
               base.OnBackButtonPressed();
               closeApplicationService.CloseApplication();
           });

            return true;
        }

        protected override async void OnAppearing()
        {
            if (BindingContext is not BaseViewModel vm)
                return;

            // Skips repeat initialization unless the view model allows multiple initializations.
            if (vm.IsInitialized && !vm.MultipleInitializations)
                return;

            await vm.InitializeAsync();

            if ((MainPagesContainerPage.MainNavigation == null) && (Device.RuntimePlatform == Device.iOS))
            {
                var thickness = On<iOS>().SafeAreaInsets();
                App.BottomBarHeight = thickness.Bottom;

                ButtonFrame.Margin = new Thickness(0, 0, 0, thickness.Bottom);
            }
        }
    }
}
