/*
 * Displays a no-internet page that raises the app-wide error-page flag while shown and lowers it
 * on leaving. The back button needs two presses within 3.5 seconds to close the application.
 */
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class NoInternetConnectionPage : BaseContentPage<NoInternetConnectionPageViewModel>
    {
        private readonly ICloseApplicationService closeApplicationService;
        private readonly IToastNotificationService toastNotificationService;

        public NoInternetConnectionPage()
         : base()
        {
            InitializeComponent();

            closeApplicationService = DependencyService.Resolve<ICloseApplicationService>();
            toastNotificationService = DependencyService.Resolve<IToastNotificationService>();

            // The flag is raised in the constructor, so it is already set before the page appears.
            App.IsInternetErrorPageDisplayed = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // A second error page that replaced this one keeps the flag it set.
            if (!(Application.Current.MainPage is NoInternetConnectionPage))
            {
                App.IsInternetErrorPageDisplayed = false;
            }
        }

        /// <summary>
        /// Time in milliseconds of the last press that only showed the toast. It starts at zero, so
        /// the first press always shows the toast.
        /// </summary>
        private long lastBackButtonPressTime;
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                long currentTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                // Example: presses at 10000 and 12000 ms differ by 2000, so the app closes. A 4000
                // ms gap shows the toast again and restarts the window.
                if (currentTime - lastBackButtonPressTime <= 3500)
                {
                    base.OnBackButtonPressed();
                    closeApplicationService.CloseApplication();
                    return;
                }

                toastNotificationService.LongAlert("Apăsați încă o dată pentru a închide");
                lastBackButtonPressTime = currentTime;
            });

            // Returning true blocks the default back navigation, while the real decision runs
            // later on the main thread.
            return true;
        }
    }
}
