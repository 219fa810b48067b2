/*
 * Starts the notification hub with the app's installation adapter. If an internet or server error
 * page is shown, it returns false without starting. SetNotificationUserId passes the id straight
 * to the hub.
 */
namespace DalvoZo.Droid.Services;

public sealed class NotificationService : INotificationService
{
    #region Public Methods

    public bool StartNotificationHub()
    {
        var mainActivity = MainActivity.Instance;

        if (CoreApp.IsInternetErrorPageDisplayed)
        {
            return false;
        }

        if (CoreApp.IsServerErrorPageDisplayed)
        {
            return false;
        }

        NotificationHub.Start(
            mainActivity.Application,
            new NotificationInstallationAdapter());

        return true;
    }

    public void SetNotificationUserId(string userId)
    {
        NotificationHub.SetUserId(userId);
    }

    #endregion Public Methods
}
