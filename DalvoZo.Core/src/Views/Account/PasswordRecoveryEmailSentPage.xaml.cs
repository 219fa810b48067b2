/*
 * Pads the page's scroll view below the status bar and makes the back button require two presses
 * to exit. The first press shows a toast and records its time. A second press within 3.5 seconds
 * closes the application through a resolved platform service.
 */
using DalvoZo.Core.Services.DependencyServices;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class PasswordRecoveryEmailSentPage : BaseContentPage<ViewModels.Account.PasswordRecoveryEmailSentPageViewModel>
    {
        private readonly ICloseApplicationService closeApplicationService;
        private readonly IToastNotificationService toastNotificationService;
        /// <summary>
        /// Milliseconds counted from DateTime's tick origin; it starts at 0, so the first press
        /// always exceeds the 3500 window.
        /// </summary>
        private long lastBackButtonPressTime;

        public PasswordRecoveryEmailSentPage()
        {
            InitializeComponent();

            ResolveStatusBarHeight();

            closeApplicationService = DependencyService.Resolve<ICloseApplicationService>();
            toastNotificationService = DependencyService.Resolve<IToastNotificationService>();
        }

        protected override void ResolveStatusBarHeight()
        {
            // Keeps content 6 units below the status bar, with 16-unit margins elsewhere.
            PageScrollView.Padding = new Thickness(16, 6 + App.StatusBarHeight, 16, 16);
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                long currentBackButtonPressTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;

                // Presses at 10000 and 12000 ms differ by 2000, so the second one exits.
                if (currentBackButtonPressTime - lastBackButtonPressTime > 3500)
                {
                    toastNotificationService.LongAlert("Apăsați încă o dată pentru a închide");

                    lastBackButtonPressTime = currentBackButtonPressTime;
                }
                else
                {
                    base.OnBackButtonPressed();
                    closeApplicationService.CloseApplication();
                }
            });

            // Returning true suppresses the default back navigation; exiting is left to the
            // dispatched block.
            return true;
        }
    }
}
