// Stand-in for Android.Views, Android.Graphics, Android.Widget, Android.Webkit and Android.Telephony: a plain view tree, the window, toasts, colours and bitmaps, a spinner, a web view that loads its pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Graphics
{
    public readonly struct Color(int r, int g, int b, int a)
    {
        public byte R { get; } = (byte)r;
        public byte G { get; } = (byte)g;
        public byte B { get; } = (byte)b;
        public byte A { get; } = (byte)a;
        public static Color Transparent => new(0, 0, 0, 0);
    }

    public sealed class Bitmap : Java.Lang.Object { }

    public static class BitmapFactory
    {
        /// <summary>
        /// Any positive length gives a new empty Bitmap without reading the bytes, whereas
        /// Android's BitmapFactory returns null when the data cannot be decoded as an image.
        /// </summary>
        public static Bitmap? DecodeByteArray(byte[] data, int offset, int length) =>
            length <= 0 ? null : new Bitmap();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class ColorDrawable(Color color) : Drawable
    {
        public Color Color { get; } = color;
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { CenterVertical = 16 }

    [Flags]
    public enum WindowManagerFlags { Fullscreen = 1024, DrawsSystemBarBackgrounds = int.MinValue }

    public class View(Context? context) : Java.Lang.Object
    {
        public Context Context { get; } = context!;
        public int Id { get; set; }
        /// <summary>
        /// Every new view here starts with match-parent FrameLayout parameters; on Android,
        /// LayoutParameters stays null until it is set or the view is added to a parent.
        /// </summary>
        public ViewGroup.LayoutParams? LayoutParameters { get; set; } = new Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        public Drawable? Background { get; set; }
        public ViewStates Visibility { get; set; }

        public void SetBackground(Drawable? background) => Background = background;
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        /// <summary>
        /// The padding is ignored and nothing stores it, unlike Android, where it is kept and read
        /// back through the padding getters.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
        public virtual View? FindViewById(int id) => Id == id ? this : null;
    }

    public class ViewGroup(Context? context) : View(context)
    {
        private readonly List<View> children = new();
        public int ChildCount => children.Count;
        public View? GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public void AddView(View? child)
        {
            if (child is not null)
                children.Add(child);
        }

        public override View? FindViewById(int id) => Id == id ? this : children.Select(child => child.FindViewById(id)).FirstOrDefault(found => found is not null);

        public class LayoutParams(int width, int height) : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public int Width { get; set; } = width;
            public int Height { get; set; } = height;
        }

        public class MarginLayoutParams(int width, int height) : LayoutParams(width, height)
        {
            public int BottomMargin { get; set; }
        }
    }

    public class Window : Java.Lang.Object
    {
        private View? decorView;
        public View DecorView => decorView ??= new Android.Widget.FrameLayout(Android.App.Application.Context) { Id = Android.Resource.Id.Content };
        public WindowManagerFlags Flags { get; private set; }
        public Color StatusBarColor { get; private set; }
        internal AndroidX.Core.View.WindowInsetsControllerCompat? InsetsController { get; set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;
        private Toast(string text) => this.text = text;
        public static Toast? MakeText(Context? context, string? text, ToastLength duration) => new(text ?? "");

        /// <summary>What the phone shows: one line on the device.</summary>
        public void Show() => PhoneOS.Print($"[toast] {text}");
    }

    public class FrameLayout(Context? context) : ViewGroup(context)
    {
        public new class LayoutParams(int width, int height) : MarginLayoutParams(width, height);
    }

    public class TextView(Context? context) : View(context)
    {
        public GravityFlags Gravity { get; set; }
    }

    public class EditText(Context? context) : TextView(context);

    public interface ISpinnerAdapter
    {
        int Count { get; }
    }

    /// <summary>Shows each item as its text (ToString), as Android's ArrayAdapter does.</summary>
    public class ArrayAdapter(Context context, int textViewResourceId, IList objects) : Java.Lang.Object, ISpinnerAdapter
    {
        public IList Items { get; } = objects;
        public int Count => Items?.Count ?? 0;
    }

    public class AdapterView(Context? context) : ViewGroup(context)
    {
        private int notified = -1;
        public event EventHandler<ItemSelectedEventArgs>? ItemSelected;
        public int SelectedItemPosition { get; private set; } = -1;

        /// <summary>As on Android, the listener hears of a changed selection at the next layout (a message on the UI thread).</summary>
        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            Android.OS.Looper.MainLooper.Post(() =>
            {
                if (SelectedItemPosition >= 0 && SelectedItemPosition != notified)
                    ItemSelected?.Invoke(this, new ItemSelectedEventArgs(notified = SelectedItemPosition));
            });
        }

        /// <summary>A new adapter selects its first item (none when empty), as AbsSpinner.setAdapter does.</summary>
        protected void ResetSelection(int count)
        {
            notified = -1;
            SetSelection(count > 0 ? 0 : -1);
        }

        public class ItemSelectedEventArgs(int position) : EventArgs
        {
            public int Position { get; } = position;
        }
    }

    public class Spinner(Context? context) : AdapterView(context)
    {
        private ISpinnerAdapter? adapter;

        public ISpinnerAdapter? Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                ResetSelection(value?.Count ?? 0);
            }
        }
    }
}

namespace Android.Webkit
{
    using Android.Views;

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }

    public interface IWebResourceRequest
    {
        Android.Net.Uri? Url { get; }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView? view, IWebResourceRequest? request) => false;
        public virtual void OnPageFinished(WebView? view, string? url) { }
    }

    /// <summary>Loads its pages from their server and prints what it shows as one line: [web] url | status | text. It runs no
    /// JavaScript (a javascript: url does nothing), so an added JavaScript interface is called by no page script.</summary>
    public class WebView(Context? context) : ViewGroup(context)
    {
        private static readonly HttpClient http = new();
        public WebSettings Settings { get; } = new();
        public string? Url { get; private set; }
        public WebViewClient? WebViewClient { get; private set; }

        public void LoadUrl(string url) => LoadUrl(url, new Dictionary<string, string>());

        public async void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                return;
            Url = url;
            string shown;
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, url);
                foreach (var header in additionalHttpHeaders)
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                // Only the one document at the url is requested, through a single HttpClient
                // shared by all views; a real WebView also loads the images, scripts and frames
                // the page refers to, and keeps cookies.
                using var response = await http.SendAsync(request);
                string text = Regex.Replace(Regex.Replace(await response.Content.ReadAsStringAsync(), "<[^>]*>", " "), @"\s+", " ").Trim();
                shown = $"{(int)response.StatusCode} | {(text.Length > 100 ? text[..100] + "…" : text)}";
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException or InvalidOperationException or UriFormatException)
            {
                shown = e.Message;
            }

            PhoneOS.Print($"[web] {url} | {shown}");
            WebViewClient?.OnPageFinished(this, url);
        }

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) { }

        /// <summary>The user follows a link in the page: the client may take it (ShouldOverrideUrlLoading), else the view loads it.</summary>
        public void FollowLink(string url)
        {
            if (WebViewClient?.ShouldOverrideUrlLoading(this, new Request(Android.Net.Uri.Parse(url))) != true)
                LoadUrl(url);
        }

        private sealed class Request(Android.Net.Uri? url) : Java.Lang.Object, IWebResourceRequest
        {
            public Android.Net.Uri? Url { get; } = url;
        }
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        /// <summary>
        /// Always returns the same fixed operator name, while Android's TelephonyManager gives the
        /// name of the network the phone is registered on, or an empty string when there is none.
        /// </summary>
        public string? NetworkOperatorName => "Orange RO";
    }
}
