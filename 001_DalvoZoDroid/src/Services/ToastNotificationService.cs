namespace DalvoZo.Droid.Services;

public sealed class ToastNotificationService : IToastNotificationService
{
    #region Public & Overridden Methods

    public void ShortAlert(string message)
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
                    .MakeText(Application.Context, message, ToastLength.Short)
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
                    .MakeText(Application.Context, message, ToastLength.Long)
                    ?.Show();
            });
    }

    #endregion Public & Overridden Methods
}
