/*
 * Registers a renderer that loads a CustomWebView's URL once with an Authorization bearer header.
 * Only a Source change to a URL source with a non-blank token triggers the load. IsLoaded is set
 * first, so every later Source change skips it.
 */
[assembly: ExportRenderer(typeof(CustomWebView), typeof(DalvoZo.Droid.Renderers.CustomWebViewRenderer))]
namespace DalvoZo.Droid.Renderers;
public sealed class CustomWebViewRenderer : WebViewRenderer
{
    public CustomWebViewRenderer(Context context)
        : base(context)
    {
    }

    protected override void OnElementPropertyChanged(
        object? sender,
        PropertyChangedEventArgs? propertyChangedEventArgs)
    {
        base.OnElementPropertyChanged(sender, propertyChangedEventArgs);

        if (propertyChangedEventArgs?.PropertyName != "Source"
            || sender is not CustomWebView customWebView
            || customWebView.Source is not UrlWebViewSource urlWebViewSource
            || customWebView.IsLoaded
            || string.IsNullOrWhiteSpace(customWebView.AuthenticationToken))
        {
            return;
        }

        Dictionary<string, string> headers = new()
        {
            ["Authorization"] = $"Bearer {customWebView.AuthenticationToken}"
        };

        customWebView.IsLoaded = true;

        Control?.LoadUrl(urlWebViewSource.Url, headers);
    }
}
