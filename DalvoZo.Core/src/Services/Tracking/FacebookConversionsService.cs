/*
 * Sends app tracking events to a conversions API, each carrying its event type, optional extra
 * data and a snapshot of device and app details. TrackEventAsync builds the payload and awaits the
 * API service. PrepareAppData gathers the snapshot at call time from Xamarin.Essentials,
 * Xamarin.Forms device info, the current UI culture, the local time zone and a platform tracking
 * info service resolved once in the constructor.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Tracking;
using DalvoZo.Core.ApiClient.Dtos.Tracking;
using DalvoZo.Core.ApiClient.Services.Tracking;
using DalvoZo.Core.Services.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.Services.Tracking
{
    public sealed class FacebookConversionsService : IFacebookConversionsService
    {
        private readonly IFacebookConversionsApiService facebookConversionsApiService;
        private readonly ITrackingInfoService trackingInfoService;

        public FacebookConversionsService(IFacebookConversionsApiService facebookConversionsApiService)
        {
            this.facebookConversionsApiService = facebookConversionsApiService;
            // Taken from the Xamarin.Forms DependencyService, which holds per-platform
            // implementations, instead of being passed in like the API service.
            this.trackingInfoService = DependencyService.Get<ITrackingInfoService>();
        }

        public async Task TrackEventAsync(ApiConversionsEventType eventType, string additionalData = null)
        {
            var data = new ConversionsApiDto
            {
                AdditionalData = additionalData,
                EventType = eventType,
                AppData = PrepareAppData(),
            };

            await this.facebookConversionsApiService.SendEventAsync(data);
        }

        /// <summary>
        /// Values are read fresh on every call, so changes in locale, time zone or free storage
        /// between events show up in later payloads.
        /// </summary>
        private AppDataDto PrepareAppData()
        {
            var deviceInfo = this.trackingInfoService.GetDeviceInfo();
            // OsVersion appends the build part only when it is defined, since System.Version
            // reports an undefined build as -1: a version 14.4 gives "14.4" and 10.0.1 gives
            // "10.0.1". Pixel sizes multiply the scaled size by the scaling factor and truncate,
            // e.g. 392.7 × 2.75 = 1079.9 becomes 1079. Any platform other than Android is reported
            // as "i2".
            return new AppDataDto
            {
                ExtInfo = new ExternalInfoDto
                {
                    Locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,

                    // android -> a2; ios -> i2
                    Version = Device.RuntimePlatform == "Android" ? "a2" : "i2",

                    // e.g. 2.0.1.7
                    LongVersion = AppInfo.VersionString,

                    // e.g. 701
                    ShortVersion = AppInfo.BuildString,

                    // device's timezone
                    DeviceTimezone = TimeZoneInfo.Local.DisplayName,

                    // OS version
                    OsVersion = $"{DeviceInfo.Version.Major}.{DeviceInfo.Version.Minor}{(DeviceInfo.Version.Build >= 0 ? $".{DeviceInfo.Version.Build}" : string.Empty)}",

                    // device screen density
                    ScreenDensity = Device.Info.ScalingFactor.ToString(CultureInfo.InvariantCulture),

                    // screen width in px
                    ScreenWidth = (int) (Device.Info.ScaledScreenSize.Width * Device.Info.ScalingFactor),

                    // screen height in px
                    ScreenHeight = (int) (Device.Info.ScaledScreenSize.Height * Device.Info.ScalingFactor),

                    // app package name
                    AppPackageName = AppInfo.PackageName,

                    // device's timezone abbreviation
                    TimeZoneAbbreviation = TimeZoneInfo.Local.StandardName,

                    // e.g. Samsung-N9005
                    DeviceModelName = DeviceInfo.Model,
                    CpuCores = Environment.ProcessorCount,
                    Carrier = deviceInfo.Carrier,
                    ExternalStorage = deviceInfo.ExternalStorage,
                    FreeSpaceOnExternalStorage = deviceInfo.FreeSpaceOnExternalStorage
                }
            };
        }
    }
}
