/*
 * Starts the notification hub, reporting success as a bool, and sets the user id.
 */
namespace DalvoZo.Core.Services.DependencyServices
{
    public interface INotificationService
    {
        bool StartNotificationHub();
        void SetNotificationUserId(string userId);
    }
}
