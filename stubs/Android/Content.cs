// Stand-in for Android.Content, Android.Content.Res, Android.Net and the framework's resource ids: Context, Intent with its extras and data, Resources, Uri.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";
        private static readonly NotificationManager notificationManager = new();
        private static readonly Android.Telephony.TelephonyManager telephonyManager = new();
        private static readonly Res.Resources resources = new();
        public virtual Res.Resources? Resources => resources;

        /// <summary>
        /// Any other name gives null in this stub, while Android also returns managers for its
        /// other service names, such as connectivity or alarm.
        /// </summary>
        public virtual Java.Lang.Object? GetSystemService(string name) => name switch
        {
            NotificationService => notificationManager,
            TelephonyService => telephonyManager,
            _ => null
        };

        /// <summary>Starts the Intent's activity on the UI thread, after the current message, as Android does.</summary>
        public virtual void StartActivity(Intent intent) => ActivityThread.Start(intent);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        private readonly Bundle extras = new();
        public Intent(string? action) => Action = action;
        public Intent(string? action, Android.Net.Uri? uri) => (Action, Data) = (action, uri);
        public Intent(Context packageContext, Type type) => Component = type;

        /// <summary>The activity type this Intent starts.</summary>
        public Type? Component { get; set; }

        public string? Action { get; set; }

        public Android.Net.Uri? Data { get; set; }

        public ICollection<string> Categories { get; } = new List<string>();

        public Bundle? Extras
        {
            get
            {
                if (extras.Values.Count == 0)
                    return null;
                var copy = new Bundle();
                copy.PutAll(extras);
                return copy;
            }
        }

        public Intent SetAction(string? action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri? data)
        {
            Data = data;
            return this;
        }

        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        public Intent PutExtra(string? name, string? value)
        {
            extras.PutString(name, value);
            return this;
        }

        /// <summary>Copies the extras of src (not its action or data), as Android does.</summary>
        public Intent PutExtras(Intent src)
        {
            extras.PutAll(src.extras);
            return this;
        }

        public string? GetStringExtra(string? name) => extras.GetString(name);
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2 }
}

namespace Android.Content.Res
{
    /// <summary>The android dimensions the app looks up, in pixels (48 and 24 units at 2.75).</summary>
    public class Resources : Java.Lang.Object
    {
        private static readonly Dictionary<string, (int Id, int Pixels)> dimensions = new()
        {
            ["android:dimen/navigation_bar_height"] = (0x01050001, 132),
            ["android:dimen/status_bar_height"] = (0x01050002, 66)
        };

        /// <summary>
        /// Only the two dimension names above resolve, and anything else gives 0; Android looks up
        /// every resource of the package and gives 0 only for names it does not have.
        /// </summary>
        public int GetIdentifier(string? name, string? defType, string? defPackage) =>
            dimensions.TryGetValue($"{defPackage}:{defType}/{name}", out var dimension) ? dimension.Id : 0;

        public int GetDimensionPixelSize(int id)
        {
            foreach (var dimension in dimensions.Values)
                if (dimension.Id == id)
                    return dimension.Pixels;
            // For an unknown id, Android throws Resources.NotFoundException; this stub throws
            // InvalidOperationException instead, so handlers written for the Android type will not
            // catch it.
            throw new InvalidOperationException($"Resource ID #0x{id:x} not found");
        }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string text;
        private Uri(string text) => this.text = text;
        public static Uri? Parse(string? uriString) => uriString is null ? null : new Uri(uriString);
        public string? Scheme => System.Uri.TryCreate(text, UriKind.Absolute, out var uri) ? uri.Scheme : null;
        public string? Host => System.Uri.TryCreate(text, UriKind.Absolute, out var uri) ? uri.Host : null;
        public override string ToString() => text;
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
            public const int NavigationBarBackground = 16908336;
        }

        public static class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
        }
    }
}
