/*
 * Declares the calls that register a device installation for notifications and deregister a device
 * by id, each returning the HTTP status code with a string body.
 */
using DalvoZo.Core.ApiClient.Dtos.Notifications;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Notifications
{
    public interface INotificationRegistrationApiService
    {
        Task<(HttpStatusCode, string )> RegisterDeviceAsync(DeviceInstallationDto deviceInstallation);

        Task<(HttpStatusCode, string)> DeregisterDeviceAsync(string deviceId);
    }
}
