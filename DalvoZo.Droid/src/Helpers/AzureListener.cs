/*
 * Turns each received push message into a local Android notification. The title, body and every
 * data entry go into an intent that opens MainActivity, wrapped in a pending intent that the
 * notification fires when tapped. When the data carries an "image" entry, a downloaded picture is
 * shown in the notification. The two counters go up by one per message, so each message gets its
 * own pending intent request code and notification id.
 */
namespace DalvoZo.Droid.Helpers;

public sealed class AzureListener : Java.Lang.Object, INotificationListener
{
    #region Constants

    private const string ChannelId = "1000";
    private const string ChannelName = "BSChannel";
    private const string ChannelDescription = "Default BS notification channel.";

    private const string TitleKey = "title";
    private const string MessageKey = "message";

    #endregion Constants

    #region Instance Fields

    // Imi trebuie mereu o valoare diferita supra notificarii pentru a pastra toate notificarile
    int messageId = 0;
    /// <summary>
    /// Request code for PendingIntent.GetActivity. With UpdateCurrent, reusing a code for the same
    /// MainActivity intent would replace the extras of an earlier notification, so a new value per
    /// message keeps each tap tied to its own data.
    /// </summary>
    int pendingIntentId = 0;

    #endregion Instance Fields

    public void OnPushNotificationReceived(Context context, INotificationMessage message)
    {
        // Create a notification manager to send the notification:

        var notificationManager = (NotificationManager?)Android.App
            .Application
            .Context
            .GetSystemService(Context.NotificationService);

        var channelNameJava = new Java.Lang.String(ChannelName);

        var channel = new NotificationChannel(
            ChannelId,
            channelNameJava,
            NotificationImportance.Default)
        {
            Description = ChannelDescription
        };

        // This runs for every message; registering an id that already exists does not create a
        // second channel.
        notificationManager?.CreateNotificationChannel(channel);

        // Create the notification intent:

        var intent = new Intent(
            Android.App.Application.Context,
            typeof(MainActivity));

        intent.PutExtra(TitleKey, message.Title);
        intent.PutExtra(MessageKey, message.Body);

        // Data entries are copied after the title and message extras, so a data key named "title"
        // or "message" overwrites them.
        foreach (string key in message.Data.Keys)
        {
            intent.PutExtra(key, message.Data[key]);
        }

        // From Android 12 (API S) a pending intent must state its mutability; older versions get
        // UpdateCurrent alone.
        var flags = Build.VERSION.SdkInt >= BuildVersionCodes.S ?
                            PendingIntentFlags.UpdateCurrent
                            | PendingIntentFlags.Mutable :
                            PendingIntentFlags.UpdateCurrent;

        var pendingIntent = PendingIntent.GetActivity(
            Android.App.Application.Context,
            pendingIntentId++,
            intent, flags);

        // Create the notification UI:

        var notificationBuilder = new NotificationCompat.Builder(Android.App.Application.Context, ChannelId)
                                    .SetContentIntent(pendingIntent)
                                    .SetContentTitle(message.Title)
                                    .SetContentText(message.Body)
                                    .SetSmallIcon(Resource.Drawable.logo_expanded)
                                    .SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate))
                                    .SetAutoCancel(true);

        // A non-blank "image" entry starts a download. If that throws, the notification falls back
        // to the same expandable text style used when there is no image.
        if (message.Data.ContainsKey("image") && !string.IsNullOrWhiteSpace(message.Data["image"]))
        {
            try
            {
                var bitmap = GetImageBitmapFromUrl(message.Data["image"]);
                notificationBuilder.SetLargeIcon(bitmap);
                notificationBuilder.SetStyle(new NotificationCompat.BigPictureStyle().BigPicture(bitmap).BigLargeIcon((Android.Graphics.Bitmap?)null));
            }
            catch (System.Exception)
            {
                notificationBuilder.SetStyle(new NotificationCompat.BigTextStyle().BigText(message.Body));
            }
        }
        else
        {
            notificationBuilder.SetStyle(new NotificationCompat.BigTextStyle().BigText(message.Body));
        }

        var notification = notificationBuilder.Build();

        // Send the notification:

        notificationManager?.Notify(messageId++, notification);
    }

    /// <summary>
    /// Downloads the URL synchronously with WebClient and decodes the bytes. A null or empty
    /// response leaves the result null, and download errors reach the caller's catch.
    /// </summary>
    private static Android.Graphics.Bitmap GetImageBitmapFromUrl(string url)
    {
        Android.Graphics.Bitmap? imageBitmap = null;
        using (var webClient = new WebClient())
        {
            var imageBytes = webClient.DownloadData(url);
            if (imageBytes != null && imageBytes.Length > 0)
            {
                imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
            }
        }

        return imageBitmap;
    }
}
