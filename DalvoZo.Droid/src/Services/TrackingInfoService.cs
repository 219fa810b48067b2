namespace DalvoZo.Droid.Services;

public sealed class TrackingInfoService : ITrackingInfoService
{
    /// <summary>
    /// Method that retrieves the User's device information
    /// </summary>
    /// <returns>An instance of ExternalInfoDto with all the necessary information inside</returns>
    public ExternalInfoDto GetDeviceInfo()
    {
        return new ExternalInfoDto
        {
            Carrier = ((TelephonyManager?)Android.App.Application.Context
                .GetSystemService(Android.Content.Context.TelephonyService))?.NetworkOperatorName ?? string.Empty,

            ExternalStorage = (int)((Android.OS.Environment.ExternalStorageDirectory?.TotalSpace ?? 0L) / 1024 / 1024),
            FreeSpaceOnExternalStorage = (int)((Android.OS.Environment.ExternalStorageDirectory?.FreeSpace ?? 0L) / 1024 / 1024)
        };
    }
}
