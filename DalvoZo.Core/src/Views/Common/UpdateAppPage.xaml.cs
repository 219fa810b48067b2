/*
 * Presents an app-update page whose view model is flagged as a mandatory or optional update before
 * the XAML loads, which relies on the base constructor having already set the binding context.
 * Pressing back closes the whole application, and on appearing the view model is initialized and
 * the iOS bottom safe-area inset is applied.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.Services.DependencyServices;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class UpdateAppPage : BaseContentPage<ViewModels.Common.UpdateAppPageViewModel>
    {
        private readonly ICloseApplicationService closeApplicationService;

        public UpdateAppPage(bool isMandatoryUpdate)
        {
            (BindingContext as ViewModels.Common.UpdateAppPageViewModel).IsMandatoryUpdate = isMandatoryUpdate;

            InitializeComponent();

            closeApplicationService = DependencyService.Resolve<ICloseApplicationService>();
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                base.OnBackButtonPressed();

                closeApplicationService.CloseApplication();
            });

            // Returning true marks the press as handled, so no default back navigation happens;
            // the queued callback closes the app instead.
            return true;
        }

        protected override async void OnAppearing()
        {
            if (BindingContext is not ViewModels.BaseViewModel viewModel)
            {
                return;
            }

            // Later appearances re-run initialization only when the view model allows multiple
            // initializations.
            if (viewModel.IsInitialized && !viewModel.MultipleInitializations)
            {
                return;
            }

            await viewModel.InitializeAsync();

            if (Device.RuntimePlatform != Device.iOS)
            {
                return;
            }

            Thickness safeAreaInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.GetSafeAreaInsets(this);

            // The inset is stored app-wide and also used as the bottom margin of Buttons, so they
            // sit above the unsafe area.
            App.BottomBarHeight = safeAreaInsets.Bottom;

            Buttons.Margin = new Thickness(0, 0, 0, safeAreaInsets.Bottom);
        }
    }
}
