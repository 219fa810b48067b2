/*
 * Shows a server error page whose back button closes the whole application instead of navigating
 * back. A shared App flag marks the page as shown from construction until it disappears. On
 * appearing, it initializes its view model and, on iOS with no main navigation, pads its button
 * frame by the bottom safe-area inset.
 */
using System;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ServerErrorPage : BaseContentPage<ServerErrorPageViewModel>
    {
        private readonly ICloseApplicationService closeApplicationService;

        public ServerErrorPage()
        {
            InitializeComponent();

            closeApplicationService = DependencyService.Resolve<ICloseApplicationService>();

            // Stays true until OnDisappearing clears it.
            App.IsServerErrorPageDisplayed = true;
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                base.OnBackButtonPressed();
                closeApplicationService.CloseApplication();
            });

            // True marks the back press as handled, so the page is not popped; the queued action
            // closes the app instead.
            return true;
        }

        protected override async void OnAppearing()
        {
            // Skips setup when the binding context is not a BaseViewModel, or when it is already
            // initialized and repeats are not allowed.
            if (!(BindingContext is BaseViewModel viewModel) ||
                (viewModel.IsInitialized && !viewModel.MultipleInitializations))
            {
                return;
            }

            await viewModel.InitializeAsync();

            if (Device.RuntimePlatform != "iOS" || MainPagesContainerPage.MainNavigation != null)
            {
                return;
            }

            var thickness = On<iOS>().SafeAreaInsets();
            App.BottomBarHeight = thickness.Bottom;
            // Lifts ButtonFrame above the bottom inset; the same inset value is shared through
            // App.BottomBarHeight.
            ButtonFrame.Margin = new Thickness(0, 0, 0, thickness.Bottom);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            App.IsServerErrorPageDisplayed = false;
        }
    }
}
