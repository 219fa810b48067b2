/*
 * Device and app details: package name, Version plus short and long version strings, OS version,
 * device model, locale, time zone abbreviation and zone, carrier, screen width, height and
 * density, CPU core count, and external storage size and free space as ints.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Tracking
{
    public sealed record ExternalInfoDto : BaseDto
    {
        public string Version { get; set; }
        public string AppPackageName { get; set; }
        public string ShortVersion { get; set; }
        public string LongVersion { get; set; }
        public string OsVersion { get; set; }
        public string DeviceModelName { get; set; }
        public string Locale { get; set; }
        public string TimeZoneAbbreviation { get; set; }
        public string DeviceTimezone { get; set; }
        public string Carrier { get; set; }
        public int ScreenWidth { get; set; }
        public int ScreenHeight { get; set; }
        public string ScreenDensity { get; set; }
        public int CpuCores { get; set; }
        public int ExternalStorage { get; set; }
        public int FreeSpaceOnExternalStorage { get; set; }
    }
}
