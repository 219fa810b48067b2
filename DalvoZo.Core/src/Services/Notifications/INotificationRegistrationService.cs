/*
 * Registers a device installation with its push channel, user id and any number of tags.
 */
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.Notifications
{
    public interface INotificationRegistrationService
    {
        Task RegisterDeviceAsync(string installationId, string pushChannel, string userId, params string[] tags);
    }
}
