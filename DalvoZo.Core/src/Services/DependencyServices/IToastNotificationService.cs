/*
 * Shows a message as a short or a long toast.
 */
namespace DalvoZo.Core.Services.DependencyServices
{
    public interface IToastNotificationService
    {
        void ShortAlert(string message);
        void LongAlert(string message);
    }
}
