// Stand-in for Xamarin.Forms.Platform.Android's renderer base classes (plain, for the app's renderers to build on; not used at run time).
#nullable disable
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement>(TElement oldElement, TElement newElement) : System.EventArgs where TElement : Element
    {
        public TElement NewElement { get; } = newElement;
        public TElement OldElement { get; } = oldElement;
    }

    public abstract class VisualElementRenderer<TElement>(Context context) : ViewGroup(context) where TElement : VisualElement
    {
        public TElement Element { get; private set; }

        public ViewGroup ViewGroup => this;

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

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class FormsEditText(Context context) : EditText(context);

    public class EditorRenderer(Context context) : ViewRenderer<Editor, FormsEditText>(context);

    public class EntryRenderer(Context context) : ViewRenderer<Entry, FormsEditText>(context);

    public class WebViewRenderer(Context context) : ViewRenderer<WebView, AWebView>(context);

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
    public class TabbedPageRenderer(Context context) : VisualElementRenderer<TabbedPage>(context);
}
