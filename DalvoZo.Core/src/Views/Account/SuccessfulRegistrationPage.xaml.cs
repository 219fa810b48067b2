/*
 * Shows the post-registration page, where the back button closes the app only on a second press
 * within 3.5 seconds. The first press shows a toast and records its time. Platform services for
 * closing and toasting are resolved once in the constructor.
 */
using System;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class SuccessfulRegistrationPage : BaseContentPage<SuccessfulRegistrationPageViewModel>
    {
        private readonly ICloseApplicationService closeApplicationService;
        private readonly IToastNotificationService toastNotificationService;
        /// <summary>
        /// Milliseconds counted from DateTime's zero point; it starts at 0, so the first press is
        /// never within the window.
        /// </summary>
        private long lastBackButtonPressTime;

        public SuccessfulRegistrationPage()
        {
            InitializeComponent();
            ResolveStatusBarHeight();

            closeApplicationService = DependencyService.Resolve<ICloseApplicationService>();
            toastNotificationService = DependencyService.Resolve<IToastNotificationService>();
        }

        /// <summary>
        /// The top padding is the status bar height plus 6, which keeps content below the bar.
        /// </summary>
        protected override void ResolveStatusBarHeight()
            => PageScrollView.Padding = new Thickness(16, 6 + App.StatusBarHeight, 16, 16);

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(()
				=>
            {
                long currentTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                // Example: a press 2000 ms after the last one closes the app; a press at 4000 ms
                // shows the toast again and restarts the window.
                bool isSecondBackClick = currentTime - lastBackButtonPressTime <= 3500;

                if (isSecondBackClick)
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
            // Returning true suppresses the default back navigation, so the app closes only
            // through the service.
            return true;
        }
    }
}
