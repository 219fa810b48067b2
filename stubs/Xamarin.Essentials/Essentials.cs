// Stand-in for Xamarin.Essentials (served build throws on this platform): a phone's app/device info, network state, launcher, share, map, permissions and main thread (Platform.Init/CurrentActivity live in the Android stand-in).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        /// <summary>
        /// Starts as Internet and changes only through SetNetworkAccess; the library's
        /// NetworkAccess reports the device's live state and has no such setter.
        /// </summary>
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>The device's switch (`offline` = None, `online` = Internet): a change raises ConnectivityChanged on the UI thread.</summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (NetworkAccess == access)
                return;

            NetworkAccess = access;
            MainThread.BeginInvokeOnMainThread(() => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access)));
        }
    }

    /// <summary>The installed app. Version and build are overridable with DALVOZO_APP_VERSION and DALVOZO_APP_BUILD.</summary>
    public static class AppInfo
    {
        /// <summary>
        /// The package name is fixed here; the library reads name, version and build from the
        /// installed package.
        /// </summary>
        public static string PackageName => "com.dalvozo.app";

        public static string VersionString => Environment.GetEnvironmentVariable("DALVOZO_APP_VERSION") ?? "1.0";

        public static string BuildString => Environment.GetEnvironmentVariable("DALVOZO_APP_BUILD") ?? "1";
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string name;

        private DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => name == other.name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string name;

        private DeviceIdiom(string name) => this.name = name;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public bool Equals(DeviceIdiom other) => name == other.name;

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Every value here is fixed whatever machine runs the code; the library reads them from
        /// the device.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static string Manufacturer => "Google";

        public static string Model => "Pixel 7";

        public static Version Version { get; } = new Version(13, 0);
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, float refreshRate)
        {
            Width = width;
            Height = height;
            RefreshRate = refreshRate;
        }

        public double Width { get; }

        public double Height { get; }

        public float RefreshRate { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>The phone's screen in pixels (portrait).</summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 2400, 60f);
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri ?? throw new ArgumentNullException(nameof(uri))));

        /// <summary>
        /// Only prints the URI and never opens an app, so TryOpenAsync always gives true, where the
        /// library gives false when no app can handle the URI.
        /// </summary>
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"[open] {(uri ?? throw new ArgumentNullException(nameof(uri))).OriginalString}");
            return Task.CompletedTask;
        }

        public static async Task<bool> TryOpenAsync(Uri uri)
        {
            await OpenAsync(uri);
            return true;
        }
    }

    public class ShareTextRequest
    {
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            // Only Uri is checked, so a request without one is rejected here, while the library's
            // ShareTextRequest also has Text and accepts either.
            if (string.IsNullOrWhiteSpace(request?.Uri))
                throw new ArgumentException("Nothing to share");

            Console.WriteLine($"[open] share {request.Uri}");
            return Task.CompletedTask;
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            Console.WriteLine(FormattableString.Invariant($"[open] map {location.Latitude},{location.Longitude} {options?.Name}").TrimEnd());
            return Task.CompletedTask;
        }
    }

    public static class Permissions
    {
        /// <summary>The user grants every permission the app asks for.</summary>
        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class StorageWrite : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();
    }

    /// <summary>The app's UI thread, as Xamarin.Forms' Device has it.</summary>
    public static class MainThread
    {
        public static bool IsMainThread => !Device.IsInvokeRequired;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                Device.BeginInvokeOnMainThread(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action) => Device.InvokeOnMainThreadAsync(action);

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => Device.InvokeOnMainThreadAsync(funcTask);
    }
}
