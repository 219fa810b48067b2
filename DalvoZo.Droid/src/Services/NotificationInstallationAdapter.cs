/*
 * Blocks the hub's calling thread until the registration service finishes. It then reports the
 * result to whichever listener the hub passed in: success returns the same installation, and any
 * exception thrown along the way goes to the error listener.
 */
namespace DalvoZo.Droid.Services;

/// <summary>
/// Saves this device's Notification Hubs installation on the shop's server (NotificationToken/UpdateInstallation),
/// on the hub's worker thread.
/// </summary>
public sealed class NotificationInstallationAdapter : Java.Lang.Object, IInstallationAdapter
{
    public void SaveInstallation(
        Installation installation,
        IInstallationAdapterListener onInstallationSaved,
        IInstallationAdapterErrorListener onInstallationSaveError)
    {
        try
        {
            Core.Infrastructure.DependencyInjection
                .Resolve<Core.Services.Notifications.INotificationRegistrationService>()
                .RegisterDeviceAsync(installation.InstallationId, installation.PushChannel, installation.UserId!)
                .GetAwaiter()
                .GetResult();

            onInstallationSaved.OnInstallationSaved(installation);
        }
        catch (Exception exception)
        {
            // Only the message is carried into the Java exception; the .NET type, stack trace and
            // inner exceptions are dropped.
            onInstallationSaveError.OnInstallationSaveFailure(new Java.Lang.Exception(exception.Message));
        }
    }
}
