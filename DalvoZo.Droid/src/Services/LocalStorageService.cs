/*
 * Saves a file from a URL into the public Downloads folder through Android's DownloadManager. The
 * request carries the given headers and shows a visible download notification.
 */
namespace DalvoZo.Droid.Services;

public sealed class LocalStorageService : ILocalStorageService
{
    #region Public Methods

    public async Task DownloadFileAsync(
        string url,
        string title,
        IDictionary<string, string> headerParameters)
    {
        var activity = MainActivity.Instance;

        // Check for write permissions:

        PermissionStatus storageWriteStatus =
            await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

        // Permission is requested only on Android 12 or lower. On 13 and above the download goes
        // ahead whatever the status. On older versions a refused request returns without
        // downloading.
        if (storageWriteStatus != PermissionStatus.Granted
            && DeviceInfo.Version.Major <= 12)
        {
            PermissionStatus permissionStatus =
                     await Permissions.RequestAsync<Permissions.StorageWrite>();

            if (permissionStatus != PermissionStatus.Granted)
            {
                return;
            }
        }

        // Download the file:

        var request = new DownloadManager.Request(Android.Net.Uri.Parse(url));

        // The title is used both as the file name in Downloads and as the notification title.
        request.SetDestinationInExternalPublicDir(
                Android.OS.Environment.DirectoryDownloads,
                title);

        request.SetNotificationVisibility(DownloadVisibility.Visible);

        request.SetTitle(title);

        foreach ((string key, string value) in headerParameters)
        {
            request.AddRequestHeader(key, value);
        }

        DownloadManager? downloadManager =
                DownloadManager
                    .FromContext(activity);

        downloadManager?.Enqueue(request);
    }

    #endregion Public Methods
}
