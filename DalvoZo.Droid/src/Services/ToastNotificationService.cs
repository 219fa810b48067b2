/*
 * Shows short or long toasts on the UI thread through MainActivity. Both methods drop the message
 * silently when the main page is the countdown, maintenance or server error page, or when
 * MainNavigation is still null.
 */
namespace DalvoZo.Droid.Services;
using Application = Xamarin.Forms.Application;

public sealed class ToastNotificationService : IToastNotificationService
{
    #region Public & Overridden Methods

    public void ShortAlert(string message)
    {
        // Application is the Xamarin.Forms application through the alias above, so MainPage is the
        // Forms root page.
        if (Application.Current.MainPage is BlackFridayCountdownPage
            || Application.Current.MainPage is ServerMaintenancePage
            || Application.Current.MainPage is ServerErrorPage
            || MainPagesContainerPage.MainNavigation is null)
        {
            return;
        }

        // The toast is posted with RunOnUiThread, so callers on background threads can raise
        // toasts.
        MainActivity
            .Instance
            .RunOnUiThread(() =>
            {
                Toast
                    .MakeText(Android.App.Application.Context, message, ToastLength.Short)
                    ?.Show();
            });
    }

    public void LongAlert(string message)
    {
        if (Application.Current.MainPage is BlackFridayCountdownPage
            || Application.Current.MainPage is ServerMaintenancePage
            || Application.Current.MainPage is ServerErrorPage
            || MainPagesContainerPage.MainNavigation is null)
        {
            return;
        }

        MainActivity
            .Instance
            .RunOnUiThread(() =>
            {
                Toast
                    .MakeText(Android.App.Application.Context, message, ToastLength.Long)
                    ?.Show();
            });
    }

    #endregion Public & Overridden Methods
}
