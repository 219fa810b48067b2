// Stand-in for the phone's system side that the device drives: launching, back, app links, push messages, the shown activity and the app's end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using WindowsAzure.Messaging.NotificationHubs;
using Xamarin.Forms.Platform.Android;

namespace Android.Runtime
{
    /// <summary>What the device uses. Lines a phone would show go to Print (Console.Out by default); calls may come from any thread.</summary>
    public static class PhoneOS
    {
        private static readonly object gate = new();
        public static Action<string> Print { get; set; } = Console.WriteLine;

        /// <summary>The device's data folder: DALVOZO_DATA_DIR, else dalvozo-device under the temp folder.</summary>
        public static string DataDir { get; } = System.Environment.GetEnvironmentVariable("DALVOZO_DATA_DIR") is { Length: > 0 } dir
            ? dir
            : Path.Combine(Path.GetTempPath(), "dalvozo-device");

        /// <summary>The foreground activity (the top of the task), or null when none is left.</summary>
        public static Activity? CurrentActivity => ActivityThread.Top;

        /// <summary>Notifications shown so far; ContentIntent.Send() is the user tapping one.</summary>
        public static List<Notification> Notifications { get; } = new();
        public static bool HasEnded { get; private set; }

        /// <summary>"closed" (no activity left), "killed" (Process.KillProcess) or "crashed" (an exception on the UI thread).</summary>
        public static string? EndReason { get; private set; }

        public static event Action<string>? AppEnded;

        /// <summary>Starts the [Activity(MainLauncher = true)] activity of the app's assembly with a launcher Intent.</summary>
        public static void Launch(Assembly app)
        {
            var type = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Application.Context.StartActivity(new Intent(Application.Context, type).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher));
        }

        /// <summary>The hardware back button: answers an open alert with no, else goes to the foreground activity.</summary>
        public static void Back() => Looper.MainLooper.Post(() =>
        {
            if (!PopupManager.Answer("no"))
#pragma warning disable CS0612, CS0618
                CurrentActivity?.OnBackPressed();
#pragma warning restore CS0612, CS0618
        });

        /// <summary>An app link: an ACTION_VIEW Intent with the url as data, to the activity whose [IntentFilter] takes it (else the launcher).</summary>
        public static void OpenLink(Assembly app, string url)
        {
            var uri = Android.Net.Uri.Parse(url)!;
            var types = app.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t)).ToList();
            var type = types.FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(Intent.ActionView)
                    && (f.DataScheme is null || string.Equals(f.DataScheme, uri.Scheme, StringComparison.OrdinalIgnoreCase))
                    && (f.DataHost is null || string.Equals(f.DataHost, uri.Host, StringComparison.OrdinalIgnoreCase))))
                ?? types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Application.Context.StartActivity(new Intent(Application.Context, type).SetAction(Intent.ActionView).SetData(uri).AddCategory(Intent.CategoryBrowsable));
        }

        /// <summary>A push message (title, body or message, and data). With the app in front its listener gets it on a worker thread;
        /// otherwise the system shows it, and tapping it launches the launcher activity with the data as extras.</summary>
        public static void Push(Assembly app, IDictionary<string, string> data)
        {
            data.TryGetValue("title", out string? title);
            if (!data.TryGetValue("body", out string? body))
                data.TryGetValue("message", out body);
            var listener = NotificationHub.Listener;
            if (listener is not null && CurrentActivity is not null && !HasEnded)
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        listener.OnPushNotificationReceived(Application.Context, new NotificationMessage(title, body, data));
                    }
                    catch (Exception e)
                    {
                        Crash(e);
                    }
                });
                return;
            }

            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(Application.Context, launcher);
            foreach (var pair in data)
                intent.PutExtra(pair.Key, pair.Value);
            var notification = new AndroidX.Core.App.NotificationCompat.Builder(Application.Context, "fcm_fallback_notification_channel")
                .SetContentTitle(title).SetContentText(body)
                .SetContentIntent(PendingIntent.GetActivity(Application.Context, 0, intent, PendingIntentFlags.UpdateCurrent)).Build();
            new NotificationManager().Notify(Notifications.Count, notification);
        }

        /// <summary>An activity starts again after the app was closed: it is running again.</summary>
        internal static void Reopen()
        {
            lock (gate)
                if (EndReason == "closed")
                    (HasEnded, EndReason) = (false, null);
        }

        internal static void End(string reason)
        {
            lock (gate)
            {
                if (HasEnded)
                    return;
                (HasEnded, EndReason) = (true, reason);
            }

            if (reason != "closed")
                Looper.MainLooper.Quit();
            AppEnded?.Invoke(reason);
        }

        /// <summary>An exception nothing caught: the app stops, as on a phone.</summary>
        internal static void Crash(Exception e)
        {
            Print($"[crash] {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine(e);
            End("crashed");
        }
    }
}
