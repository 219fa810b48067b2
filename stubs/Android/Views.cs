// Stand-in for Android.Views, Android.Graphics, Android.Widget, Android.Webkit and Android.Telephony: a plain view tree, the window, toasts, colours and bitmaps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
        public ViewGroup.LayoutParams? LayoutParameters { get; set; } = new Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        public Drawable? Background { get; set; }
        public ViewStates Visibility { get; set; }

        public void SetBackground(Drawable? background) => Background = background;
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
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

    public interface ISpinnerAdapter { }

    public class ArrayAdapter(Context context, int textViewResourceId, IList objects) : Java.Lang.Object, ISpinnerAdapter
    {
        public IList Items { get; } = objects;
    }

    public class AdapterView(Context? context) : ViewGroup(context)
    {
        public event EventHandler<ItemSelectedEventArgs>? ItemSelected;
        public void SetSelection(int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));

        public class ItemSelectedEventArgs(int position) : EventArgs
        {
            public int Position { get; } = position;
        }
    }

    public class Spinner(Context? context) : AdapterView(context)
    {
        public ISpinnerAdapter? Adapter { get; set; }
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

    public class WebView(Context? context) : ViewGroup(context)
    {
        public WebSettings Settings { get; } = new();
        public string? Url { get; private set; }

        public void LoadUrl(string url) => Url = url;
        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => Url = url;
        public void SetWebViewClient(WebViewClient client) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) { }
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string? NetworkOperatorName => "Orange RO";
    }
}
