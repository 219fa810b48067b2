// Stand-in for AndroidX (AppCompat, Core.App, Core.View), Material's BottomNavigationView and the Notification Hubs binding: builders, insets and push delivery.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AView = Android.Views.View;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder(Context context, string channelId) : Java.Lang.Object
        {
            private readonly Notification notification = new();
            public Builder SetContentIntent(PendingIntent? intent) => Set(() => notification.ContentIntent = intent);
            public Builder SetContentTitle(string? title) => Set(() => notification.Title = title);
            public Builder SetContentText(string? text) => Set(() => notification.Text = text);
            /// <summary>
            /// Small icon, defaults, auto-cancel, large icon and style are dropped in this stub,
            /// while AndroidX sets them on the built notification. Only the content intent, title
            /// and text are kept.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetLargeIcon(Bitmap? icon) => this;
            public Builder SetStyle(Style? style) => this;
            public Notification Build() => notification;

            private Builder Set(Action action)
            {
                action();
                return this;
            }
        }

        public abstract class Style : Java.Lang.Object { }

        public class BigPictureStyle : Style
        {
            public BigPictureStyle BigPicture(Bitmap? picture) => this;
            public BigPictureStyle BigLargeIcon(Bitmap? icon) => this;
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string? text) => this;
        }
    }
}

namespace AndroidX.Core.View
{
    public interface IOnApplyWindowInsetsListener
    {
        WindowInsetsCompat? OnApplyWindowInsets(AView? v, WindowInsetsCompat? insets);
    }

    /// <summary>The phone has a display cutout (a punch-hole camera).</summary>
    public sealed class DisplayCutoutCompat : Java.Lang.Object { }

    public class WindowInsetsCompat(DisplayCutoutCompat? cutout) : Java.Lang.Object
    {
        public static readonly WindowInsetsCompat Consumed = new(null);
        public DisplayCutoutCompat? DisplayCutout { get; } = cutout;

        public static class Type
        {
            public static int SystemBars() => 7;
        }
    }

    public class WindowInsetsControllerCompat : Java.Lang.Object
    {
        public bool AppearanceLightStatusBars { get; set; }

        /// <summary>The system bars (a WindowInsetsCompat.Type mask) now hidden.</summary>
        public int HiddenTypes { get; private set; }

        public void Hide(int types) => HiddenTypes |= types;
        public void Show(int types) => HiddenTypes &= ~types;
    }

    public static class WindowCompat
    {
        public static WindowInsetsControllerCompat GetInsetsController(Window window, AView view) =>
            window.InsetsController ??= new WindowInsetsControllerCompat();
    }

    public static class ViewCompat
    {
        /// <summary>Sets the listener; the window's insets reach it once laid out (after the current message).</summary>
        public static void SetOnApplyWindowInsetsListener(AView view, IOnApplyWindowInsetsListener? listener)
        {
            // In this stub every listener gets a single call with insets that always carry a
            // display cutout, whatever the screen. In AndroidX the insets are the window's real
            // ones, the cutout is null when there is none, and the listener is called again
            // whenever they change.
            if (listener is not null)
                Looper.MainLooper.Post(() => listener.OnApplyWindowInsets(view, new WindowInsetsCompat(new DisplayCutoutCompat())));
        }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView(Context context) : global::Android.Widget.FrameLayout(context);
}

namespace WindowsAzure.Messaging.NotificationHubs
{
    public interface INotificationMessage
    {
        string? Title { get; }
        string? Body { get; }
        IDictionary<string, string> Data { get; }
    }

    public interface INotificationListener
    {
        void OnPushNotificationReceived(Context context, INotificationMessage message);
    }

    public class Installation : Java.Lang.Object
    {
        public string InstallationId { get; } = Guid.NewGuid().ToString();
        /// <summary>
        /// This is a random value in this stub; in the Notification Hubs SDK the push channel is
        /// the device's FCM registration token.
        /// </summary>
        public string PushChannel { get; } = "fcm-" + Guid.NewGuid().ToString("N");
        public string? UserId { get; internal set; }
    }

    public interface IInstallationAdapterListener
    {
        void OnInstallationSaved(Installation installation);
    }

    public interface IInstallationAdapterErrorListener
    {
        void OnInstallationSaveFailure(Java.Lang.Exception exception);
    }

    public interface IInstallationAdapter
    {
        void SaveInstallation(Installation installation, IInstallationAdapterListener onInstallationSaved, IInstallationAdapterErrorListener onInstallationSaveError);
    }

    public static class NotificationHub
    {
        private static readonly Installation installation = new();
        private static IInstallationAdapter? adapter;
        internal static INotificationListener? Listener { get; private set; }

        public static void SetListener(INotificationListener? listener) => Listener = listener;

        /// <summary>Registers this device: the adapter saves the installation (on a worker thread, as the SDK does).</summary>
        public static void Start(global::Android.App.Application? application, IInstallationAdapter installationAdapter)
        {
            adapter = installationAdapter;
            Save();
        }

        public static void SetUserId(string? userId)
        {
            installation.UserId = userId;
            if (adapter is not null)
                Save();
        }

        private static void Save()
        {
            var current = adapter!;
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    current.SaveInstallation(installation, Callbacks.Instance, Callbacks.Instance);
                }
                catch (Exception e)
                {
                    PhoneOS.Crash(e);
                }
            });
        }

        private sealed class Callbacks : Java.Lang.Object, IInstallationAdapterListener, IInstallationAdapterErrorListener
        {
            public static readonly Callbacks Instance = new();
            public void OnInstallationSaved(Installation installation) { }
            public void OnInstallationSaveFailure(Java.Lang.Exception exception) => Console.Error.WriteLine($"installation not saved: {exception.Message}");
        }
    }

    internal sealed class NotificationMessage(string? title, string? body, IDictionary<string, string> data) : Java.Lang.Object, INotificationMessage
    {
        public string? Title => title;
        public string? Body => body;
        public IDictionary<string, string> Data => data;
    }
}
