/*
 * Registers this device's push-notification installation on the server and removes it again.
 * Registration posts the whole installation object as the request body. Deregistration sends only
 * the device id as a query parameter on a DELETE. Both return the HTTP status with the reply read
 * as a string. Both map any exception to ApiDefaults.ClientExceptionStatusCode with a null
 * message.
 */
using DalvoZo.Core.ApiClient.Dtos.Notifications;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Notifications
{
    /// <inheritdoc cref="INotificationRegistrationApiService" />
    public class NotificationRegistrationApiService : BaseApiService, INotificationRegistrationApiService
    {
        /// <inheritdoc />
        public NotificationRegistrationApiService(IAccountApiService accountApiService) : base(accountApiService)
        {

        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, string)> RegisterDeviceAsync(DeviceInstallationDto deviceInstallation)
        {
            // The installation DTO is passed through as the body unchanged, and none of its fields
            // is checked here before sending.
            try
            {
                (HttpStatusCode httpStatus, string message) = await RequestAsync<string>(
                    endpoint: ApiDefaults.NotificationsUpdateIntallationEndpoint,
                    method: Method.Post,
                    body: deviceInstallation);

                return (httpStatus, message);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, string)> DeregisterDeviceAsync(string deviceId)
        {
            // Only the device id is sent, as an encoded query parameter on a DELETE request that
            // carries no body.
            try
            {
                (HttpStatusCode httpStatus, string message) = await RequestAsync<string>(
                    endpoint: ApiDefaults.NotificationsDeleteIntallationEndpoint,
                    method: Method.Delete,
                    queryParameters: new QueryParameter[]
                    {
                        new QueryParameter(name: "deviceId", value: deviceId, encode: true)
                    });

                return (httpStatus, message);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
