/*
 * Registers the device for push notifications by sending an installation record to the
 * registration API while caching the push channel and the tag list in SecureStorage under fixed
 * keys. Failures in any of these steps are swallowed, so callers cannot tell whether registration
 * or caching succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.Notifications;
using DalvoZo.Core.ApiClient.Services.Notifications;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.Services.Notifications
{
    public class NotificationRegistrationService : INotificationRegistrationService
    {
        private const string CachedDeviceTokenKey = "cached_device_token";
        private const string CachedTagsKey = "cached_tags";

        private readonly INotificationRegistrationApiService notificationRegistrationApiService;

        public NotificationRegistrationService(INotificationRegistrationApiService notificationRegistrationApiService)
        {
            this.notificationRegistrationApiService = notificationRegistrationApiService;
        }

        public async Task RegisterDeviceAsync(string installationId, string pushChannel, string userId,
            params string[] tags)
        {
            var deviceInstallationDto = new DeviceInstallationDto
            {
                Platform = Device.RuntimePlatform == Device.iOS ? "apns" : "fcm",
                Tags = tags.ToList(),
                InstallationId = installationId,
                PushChannel = pushChannel,
                UserId = userId
            };

            try
            {
                // All three tasks start when the list is built, so the cache writes go ahead even
                // if the API call fails; the tags are stored as a JSON array string.
                await Task.WhenAll(new List<Task>
                {
                    notificationRegistrationApiService.RegisterDeviceAsync(deviceInstallationDto),
                    SecureStorage.SetAsync(CachedDeviceTokenKey, deviceInstallationDto.PushChannel),
                    SecureStorage.SetAsync(CachedTagsKey, JsonSerializer.Serialize(tags))
                });
            }
            catch
            {
                // ignored
            }
        }
    }
}
