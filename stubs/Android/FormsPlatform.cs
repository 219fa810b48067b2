// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init: headless platform services (the Looper's UI thread, timers, a phone's screen, sizes, streams).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static bool registered;
        public static bool IsInitialized { get; private set; }

        /// <summary>Sets Device.PlatformServices and Device.Info, the phone idiom and what Application needs from DependencyService;
        /// registers the renderers that the loaded assemblies export ([assembly: ExportRenderer]).</summary>
        public static void Init(Context activity, Bundle? bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            // Flow is fixed to left to right in this stub, while Android's Forms.Init reads it
            // from the configuration's layout direction, so a right-to-left locale gives
            // RightToLeft there.
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            if (!registered)
            {
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                PopupManager.Subscribe();
                Internals.Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
                registered = true;
            }

            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>1080 x 2340 pixels at 2.75 pixels per unit, portrait.</summary>
    internal sealed class PhoneDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        public PhoneDeviceInfo() => CurrentOrientation = DeviceOrientation.Portrait;
        public override Size PixelScreenSize => new(1080, 2340);
        /// <summary>
        /// Fixed whatever the host: 1080 / 2.75 and 2340 / 2.75 give about 392.7 by 850.9 units,
        /// and the orientation stays portrait. Android takes all of these from the display metrics
        /// and the configuration.
        /// </summary>
        public override Size ScaledScreenSize => new(1080 / ScalingFactor, 2340 / ScalingFactor);
        public override double ScalingFactor => 2.75;
    }

    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient http = new();
        private static Looper Looper => Looper.MainLooper;
        public bool IsInvokeRequired => !Looper.IsCurrentThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light in this stub, while Android's platform services derive the theme from the
        /// configuration's night mode, so a dark system theme gives Dark there.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Looper.Post(action);
        public Ticker CreateTicker() => new LooperTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            _ => targetElementType == typeof(Entry) || targetElementType == typeof(Editor) ? 18 : 14
        };

        /// <summary>
        /// Every name gives Color.Default in this stub, while Android resolves its known named
        /// platform colors to actual colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync(cancellationToken) : null!;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Path.Combine(PhoneOS.DataDir, "isolated"));
        /// <summary>
        /// The link is only printed here, while Android starts an activity with a VIEW intent for
        /// it.
        /// </summary>
        public void OpenUriAction(Uri uri) => PhoneOS.Print($"[open] {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            long delay = (long)interval.TotalMilliseconds;
            void Tick()
            {
                if (callback())
                    Looper.Post(Tick, delay);
            }

            Looper.Post(Tick, delay);
        }

        public void QuitApplication() => PhoneOS.CurrentActivity?.FinishAffinity();

        /// <summary>A text-based measure: about half an em per character, wrapped to the width, 1.2 em per line.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double width = double.IsInfinity(widthConstraint) ? PhoneWidth : widthConstraint;
            (string? text, double fontSize, double minHeight, bool singleLine) = view switch
            {
                Label label => (label.FormattedText?.ToString() ?? label.Text, label.FontSize, 0d, label.MaxLines == 1 || label.LineBreakMode is LineBreakMode.NoWrap or LineBreakMode.HeadTruncation or LineBreakMode.MiddleTruncation or LineBreakMode.TailTruncation),
                Button button => (button.Text, button.FontSize, 48d, false),
                Entry entry => (string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text, entry.FontSize, 48d, true),
                Editor editor => (string.IsNullOrEmpty(editor.Text) ? editor.Placeholder : editor.Text, editor.FontSize, 48d, false),
                SearchBar search => (search.Text ?? search.Placeholder, search.FontSize, 48d, true),
                Picker picker => (picker.SelectedItem?.ToString() ?? picker.Title, picker.FontSize, 48d, true),
                DatePicker or TimePicker => ("00/00/0000", 14d, 48d, true),
                RadioButton radio => (radio.Content?.ToString(), radio.FontSize, 48d, false),
                Switch => (null, 0d, 0d, true),
                ItemsView or ListView or WebView or TableView => (null, 0d, 0d, false),
                _ => (null, 0d, 0d, true)
            };
            Size size = view switch
            {
                Switch => new Size(52, 32),
                CheckBox => new Size(40, 40),
                ActivityIndicator => new Size(48, 48),
                ProgressBar or Slider => new Size(width, 20),
                ItemsView or ListView or WebView or TableView => new Size(width, double.IsInfinity(heightConstraint) ? 400 : heightConstraint),
                Image or ImageButton => new Size(0, 0),
                _ when fontSize > 0 => MeasureText(text ?? "", fontSize, width, singleLine, minHeight),
                _ => new Size(40, 40)
            };
            return new SizeRequest(size, new Size(Math.Min(size.Width, 40), Math.Min(size.Height, 40)));
        }

        private static double PhoneWidth => 1080 / 2.75;

        private static Size MeasureText(string text, double fontSize, double width, bool singleLine, double minHeight)
        {
            double charWidth = fontSize * 0.5, padding = minHeight > 0 ? 16 : 0;
            string[] paragraphs = text.Split('\n');
            double textWidth = paragraphs.Max(p => p.Length) * charWidth + padding;
            int lines = singleLine ? 1 : paragraphs.Sum(p => Math.Max(1, (int)Math.Ceiling((p.Length * charWidth + padding) / Math.Max(width, charWidth))));
            return new Size(Math.Min(textWidth, width), Math.Max(minHeight, lines * fontSize * 1.2));
        }
    }

    /// <summary>Animation frames: about 60 a second, each run on the UI thread.</summary>
    internal sealed class LooperTicker : Ticker
    {
        private Timer? timer;
        private int posted;

        protected override void EnableTimer() => timer ??= new Timer(_ =>
        {
            if (Interlocked.Exchange(ref posted, 1) == 0)
                Looper.MainLooper.Post(() =>
                {
                    posted = 0;
                    SendSignals(-1);
                });
        }, null, 0, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>The system styles (Device.Styles keys) as Android's text appearances.</summary>
    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary
        {
            [Device.Styles.TitleStyleKey] = TextStyle(24),
            [Device.Styles.SubtitleStyleKey] = TextStyle(16),
            [Device.Styles.BodyStyleKey] = TextStyle(14),
            [Device.Styles.ListItemTextStyleKey] = TextStyle(16),
            [Device.Styles.ListItemDetailTextStyleKey] = TextStyle(14),
            [Device.Styles.CaptionStyleKey] = TextStyle(12)
        };

        private static Style TextStyle(double fontSize) => new(typeof(Label))
        {
            Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } }
        };
    }

    /// <summary>The app's isolated storage: a folder in the device's data folder.</summary>
    internal sealed class FolderStorage(string root) : IIsolatedStorageFile
    {
        private string Full(string path) => Path.Combine(root, path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path))!);
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
