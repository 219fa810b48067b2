// Stand-in for Android.App: activities living their lifecycle on the UI thread, the Application, notifications, pending intents and the download manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Icon { get; set; }
        public string? Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string? RoundIcon { get; set; }
        public string? Theme { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions { get; } = actions;
        public string? DataScheme { get; set; }
        public string? DataHost { get; set; }
    }

    public class Application : Context
    {
        internal static readonly Application Instance = new();
        public static Context Context => Instance;
    }

    public class Activity : Context
    {
        private bool started, resumed, stopped;

        public Intent? Intent { get; set; }

        public Application? Application => Android.App.Application.Instance;
        public Window? Window { get; } = new();
        public bool IsFinishing { get; internal set; }

        public View? FindViewById(int id) => Window?.DecorView.FindViewById(id);

        /// <summary>Runs the action now on the UI thread, or posts it there.</summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Post(action);
        }

        public virtual void Finish() => ActivityThread.Finish(this);
        public void FinishAffinity()
        {
            lock (ActivityThread.Stack)
                ActivityThread.Stack.ToList().ForEach(activity => activity.Finish());
        }

        [Obsolete]
        public virtual void OnBackPressed() => Finish();

        protected virtual void OnCreate(Bundle? savedInstanceState) { }
        protected virtual void OnNewIntent(Intent? intent) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        /// <summary>
        /// OnCreate always gets a null bundle in this stub; Android passes the saved state when it
        /// recreates an activity.
        /// </summary>
        internal void Create() => OnCreate(null);
        internal void NewIntent(Intent intent) => OnNewIntent(intent);

        internal void Resume()
        {
            if (!started)
            {
                if (stopped)
                    OnRestart();
                started = true;
                OnStart();
            }

            if (!resumed)
            {
                resumed = true;
                OnResume();
            }
        }

        internal void Pause()
        {
            if (resumed)
            {
                resumed = false;
                OnPause();
            }
        }

        internal void Stop()
        {
            Pause();
            if (started)
            {
                (started, stopped) = (false, true);
                OnStop();
            }
        }

        internal void Destroy()
        {
            Stop();
            OnDestroy();
        }
    }

    /// <summary>The task's back stack and the lifecycle calls, all on the UI thread.</summary>
    internal static class ActivityThread
    {
        internal static readonly List<Activity> Stack = new();
        private static int pendingStarts;
        internal static Activity? Top
        {
            get
            {
                lock (Stack)
                    return Stack.Count > 0 ? Stack[^1] : null;
            }
        }

        internal static void Start(Intent intent)
        {
            // Only explicit intents naming a component start anything here. Android also resolves
            // implicit intents through intent filters and throws ActivityNotFoundException when
            // none matches.
            var type = intent.Component ?? throw new InvalidOperationException($"No Activity found to handle {intent.Action} {intent.Data}");
            Interlocked.Increment(ref pendingStarts);
            Looper.MainLooper.Post(() =>
            {
                Interlocked.Decrement(ref pendingStarts);
                Launch(type, intent);
            });
        }

        private static void Launch(Type type, Intent intent)
        {
            var previous = Top;
            // This stub treats SingleTask like SingleTop, reusing the activity only when it is on
            // top. On Android, a singleTask activity lower in the task is brought forward and the
            // activities above it are finished.
            if (previous?.GetType() == type && type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode is LaunchMode.SingleTop or LaunchMode.SingleTask)
            {
                previous.NewIntent(intent);
                return;
            }

            PhoneOS.Reopen();
            previous?.Pause();
            var activity = (Activity)Activator.CreateInstance(type)!;
            activity.Intent = intent;
            lock (Stack)
                Stack.Add(activity);
            activity.Create();
            if (!activity.IsFinishing)
                activity.Resume();
            if (previous is { IsFinishing: false })
            {
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    previous.Finish();
                else
                    previous.Stop();
            }
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            Looper.MainLooper.Post(() =>
            {
                bool wasTop = Top == activity;
                activity.Pause();
                lock (Stack)
                    Stack.Remove(activity);
                if (wasTop && Top is { IsFinishing: false } next)
                    next.Resume();
                activity.Destroy();
                if (Stack.Count == 0 && Volatile.Read(ref pendingStarts) == 0)
                    PhoneOS.End("closed");
            });
        }
    }

    public enum NotificationImportance { Low = 2, Default = 3, High = 4 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2 }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728, Immutable = 67108864, Mutable = 33554432 }

    public class NotificationChannel(string id, Java.Lang.ICharSequence? name, NotificationImportance importance) : Java.Lang.Object
    {
        public string? Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public string? Title { get; internal set; }
        public string? Text { get; internal set; }
        public PendingIntent? ContentIntent { get; internal set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>
        /// Channels are not kept in this stub; Android registers them with the system.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }

        /// <summary>Shows the notification: one line on the device, kept in PhoneOS.Notifications.</summary>
        public void Notify(int id, Notification notification)
        {
            // The id is ignored here, so each call adds another entry; Android replaces a shown
            // notification that has the same id.
            lock (PhoneOS.Notifications)
                PhoneOS.Notifications.Add(notification);
            PhoneOS.Print($"[notification] {notification.Title} | {notification.Text}");
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        private readonly Context context;
        private readonly Intent intent;
        private PendingIntent(Context context, Intent intent) => (this.context, this.intent) = (context, intent);
        /// <summary>
        /// Request code and flags are ignored in this stub, which always makes a new PendingIntent.
        /// Android matches existing ones by request code and intent, and UpdateCurrent replaces
        /// their extras. For apps targeting Android 12 or later, Android also rejects flags that
        /// have neither Immutable nor Mutable.
        /// </summary>
        public static PendingIntent? GetActivity(Context? context, int requestCode, Intent? intent, PendingIntentFlags flags) =>
            context is null || intent is null ? null : new PendingIntent(context, intent);

        /// <summary>What tapping the notification does: starts its activity.</summary>
        public void Send() => context.StartActivity(intent);
    }

    public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1 }

    public class DownloadManager : Java.Lang.Object
    {
        private static readonly DownloadManager instance = new();
        private static readonly HttpClient http = new();
        private long lastId;
        public static DownloadManager? FromContext(Context? context) => instance;

        /// <summary>Prints the download and fetches the bytes (with the request's headers) into the device's data folder.</summary>
        public long Enqueue(Request? request)
        {
            if (request?.Uri is null)
                return -1;
            string relative = $"{request.Directory}/{request.SubPath}";
            PhoneOS.Print($"[download] {request.Uri} -> {relative}");
            _ = Task.Run(async () =>
            {
                try
                {
                    using var message = new HttpRequestMessage(HttpMethod.Get, request.Uri.ToString());
                    foreach (var (name, value) in request.Headers)
                        message.Headers.TryAddWithoutValidation(name, value);
                    using var response = await http.SendAsync(message);
                    response.EnsureSuccessStatusCode();
                    string path = System.IO.Path.Combine(PhoneOS.DataDir, relative);
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path)!);
                    await File.WriteAllBytesAsync(path, await response.Content.ReadAsByteArrayAsync());
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"download of {request.Uri} failed: {e.Message}");
                }
            });
            return Interlocked.Increment(ref lastId);
        }

        public class Request(Android.Net.Uri? uri) : Java.Lang.Object
        {
            internal readonly List<(string Name, string? Value)> Headers = new();
            internal Android.Net.Uri? Uri { get; } = uri;
            internal string? Directory { get; private set; } = "Download";
            internal string? SubPath { get; private set; }

            public Request SetDestinationInExternalPublicDir(string? dirType, string? subPath)
            {
                (Directory, SubPath) = (dirType, subPath);
                return this;
            }

            /// <summary>
            /// Visibility and title are ignored here; Android uses them for the system's download
            /// notification.
            /// </summary>
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
            public Request SetTitle(string? title) => this;

            public Request AddRequestHeader(string? header, string? value)
            {
                if (header is not null)
                    Headers.Add((header, value));
                return this;
            }
        }
    }
}
