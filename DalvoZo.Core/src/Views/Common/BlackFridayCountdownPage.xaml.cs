/*
 * Shows a countdown screen and takes over the hardware back button so that two presses within 3.5
 * seconds close the app. The second constructor seeds the view model from a server time and an
 * expiry date; the first only loads the layout and places the navigation button. When the page is
 * not the app's MainPage, its first initialization saves the current status bar style and switches
 * to dark content, and the saved style is put back when the page disappears.
 */
using System;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class BlackFridayCountdownPage : BaseContentPage<BlackFridayCountdownPageViewModel>
    {
        private readonly ICloseApplicationService closeApplicationService;
        private readonly IStatusBarService statusBarService;
        private readonly IToastNotificationService toastNotificationService;
        /// <summary>
        /// Time of the last back press that was not yet confirmed, in milliseconds derived from
        /// DateTime ticks. It starts at 0, so the first press always falls far outside the 3500 ms
        /// window.
        /// </summary>
        private long lastBackButtonPressTime;

        private StatusBarStyle PreviousStatusBarTheme { get; set; }
        public BlackFridayCountdownPage()
        {
            InitializeComponent();

            closeApplicationService = DependencyService.Resolve<ICloseApplicationService>();
            statusBarService = DependencyService.Resolve<IStatusBarService>();
            toastNotificationService = DependencyService.Resolve<IToastNotificationService>();

            // The 56 by 46 button sits directly under the status bar, at y = StatusBarHeight.
            AbsoluteLayout.SetLayoutBounds(NavigationButton, new Rectangle(0, App.StatusBarHeight, 56, 46));
        }

        public BlackFridayCountdownPage(DateTime serverTime, DateTime blackFridayCounterExpireDate)
        {
            var viewModel = (BlackFridayCountdownPageViewModel)BindingContext;
            viewModel.IsStoreClosed = true;
            // Remaining time is the expiry minus the server time converted to local time. For
            // example, an expiry of 20:00 and a local server time of 18:30 give 1:30. A past
            // expiry gives a negative span and disables the counter, while exactly zero still
            // counts as enabled.
            viewModel.CounterRemainingTime = blackFridayCounterExpireDate.Subtract(serverTime.ToLocalTime());
            viewModel.IsCounterEnabled = viewModel.CounterRemainingTime >= TimeSpan.Zero;

            InitializeComponent();

            ResolveStatusBarHeight();

            closeApplicationService = DependencyService.Resolve<ICloseApplicationService>();
            statusBarService = DependencyService.Resolve<IStatusBarService>();
            toastNotificationService = DependencyService.Resolve<IToastNotificationService>();
        }

        protected override bool OnBackButtonPressed()
        {
            // The check runs later on the UI thread, and returning true at once marks the press as
            // handled, so the platform does not navigate back. A second press within 3500 ms (for
            // example 2000 ms after the first) closes the app. A slower one shows the toast again
            // and restarts the window.
            Device.BeginInvokeOnMainThread(() =>
            {
                long currentTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                long timeSinceLastBackButtonPress = currentTime - lastBackButtonPressTime;

                if (timeSinceLastBackButtonPress <= 3500)
                {
                    base.OnBackButtonPressed();
                    closeApplicationService.CloseApplication();
                }
                else
                {
                    toastNotificationService.LongAlert("Apăsați încă o dată pentru a închide");
                    lastBackButtonPressTime = currentTime;
                }
            });

            return true;
        }

        protected override void ResolveStatusBarHeight()
        {
            AbsoluteLayout.SetLayoutBounds(NavigationButton, new Rectangle(0, App.StatusBarHeight, 56, 46));
        }

        protected override async void OnAppearing()
        {
            if (!(BindingContext is BaseViewModel viewModel))
            {
                return;
            }

            // When the view model is already initialized and allows only one initialization, the
            // method returns here, so the status bar style is neither saved nor changed.
            if (viewModel.IsInitialized && !viewModel.MultipleInitializations)
            {
                return;
            }

            await viewModel.InitializeAsync();

            // OnDisappearing repeats this check, so a root countdown page neither saves nor
            // restores the status bar style.
            if (Application.Current.MainPage is BlackFridayCountdownPage)
            {
                return;
            }

            PreviousStatusBarTheme = statusBarService.GetStatusBarTheme();
            statusBarService.SetStatusBarTheme(StatusBarStyle.DarkContent);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Application.Current.MainPage is BlackFridayCountdownPage)
            {
                return;
            }

            statusBarService.SetStatusBarTheme(PreviousStatusBarTheme);
        }
    }
}
