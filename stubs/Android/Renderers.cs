// Stand-in for Xamarin.Forms.Platform.Android's renderer base classes: the platform creates an element's registered renderer ([assembly: ExportRenderer]) and gives it the element.
#nullable disable
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Views;
using Android.Widget;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer (target) for an element type (handler); Forms.Init registers those the loaded assemblies carry.</summary>
    [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute(System.Type handler, System.Type target) : HandlerAttribute(handler, target);
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement>(TElement oldElement, TElement newElement) : System.EventArgs where TElement : Element
    {
        public TElement NewElement { get; } = newElement;
        public TElement OldElement { get; } = oldElement;
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        AView View { get; }

        void SetElement(VisualElement element);
    }

    public static class VisualElementExtensions
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new();

        /// <summary>The renderer the platform made for the element, or null (none registered for it, or not shown yet).</summary>
        public static IVisualElementRenderer GetRenderer(this VisualElement self) => renderers.TryGetValue(self, out var renderer) ? renderer : null;

        /// <summary>What the platform does for an element it shows: creates the renderer registered for its type, once, and gives it the element.</summary>
        internal static void CreateRenderer(VisualElement element, Context context)
        {
            if (renderers.TryGetValue(element, out _) || Internals.Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) is not { } renderer)
                return;
            renderers.Add(element, renderer);
            renderer.SetElement(element);
        }
    }

    public abstract class VisualElementRenderer<TElement>(Context context) : ViewGroup(context), IVisualElementRenderer where TElement : VisualElement
    {
        public TElement Element { get; private set; }

        public ViewGroup ViewGroup => this;

        public AView View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old is not null)
                old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element is not null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView>(Context context) : VisualElementRenderer<TView>(context) where TView : View where TNativeView : AView
    {
        public TNativeView Control { get; private set; }

        /// <summary>A new element gets its native control (the one CreateNativeControl makes, if any).</summary>
        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (Control is null && e.NewElement is not null && CreateNativeControl() is { } control)
                SetNativeControl(control);
        }

        protected virtual TNativeView CreateNativeControl() => null;

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class FormsEditText(Context context) : EditText(context);

    public class EditorRenderer(Context context) : ViewRenderer<Editor, FormsEditText>(context)
    {
        protected override FormsEditText CreateNativeControl() => new(Context);
    }

    public class EntryRenderer(Context context) : ViewRenderer<Entry, FormsEditText>(context)
    {
        protected override FormsEditText CreateNativeControl() => new(Context);
    }

    public class WebViewRenderer(Context context) : ViewRenderer<WebView, AWebView>(context)
    {
        protected override AWebView CreateNativeControl() => new(Context);
    }

    /// <summary>
    /// Only holds the element it is given; Xamarin's PageRenderer also lays out and shows the
    /// page's content.
    /// </summary>
    public class PageRenderer(Context context) : VisualElementRenderer<Page>(context);

    public class CellRenderer
    {
        public AView GetCell(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            item.PropertyChanged += OnCellPropertyChanged;
            return GetCellCore(item, convertView, parent, context);
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) => new FrameLayout(context);
        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args) { }
    }

    public class ViewCellRenderer : CellRenderer { }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>
    /// Only holds the tabbed page; the AppCompat renderer in Xamarin builds the tab bar and the
    /// child pages.
    /// </summary>
    public class TabbedPageRenderer(Context context) : VisualElementRenderer<TabbedPage>(context);
}
