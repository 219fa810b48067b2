/*
 * Loads a ConnectWebView's URL once with a bearer token header, then sends its navigation and link
 * clicks back to the element. Once IsLoaded is set, ExtendedWebViewClient stops every further
 * in-view navigation and reports the URL through InvokeStarted. After each finished page it
 * injects a script that cancels anchor clicks and hands each href to CustomJavaScriptInterface.
 * That interface reports only URLs matching two fixed patterns.
 */
[assembly: ExportRenderer(typeof(ConnectWebView), typeof(DalvoZo.Droid.Renderers.ConnectWebViewRenderer))]
namespace DalvoZo.Droid.Renderers;
public sealed class ConnectWebViewRenderer : WebViewRenderer
{
    public ConnectWebViewRenderer(Context context)
        : base(context)
    {
    }

    protected override void OnElementPropertyChanged(
        object? sender,
        PropertyChangedEventArgs? propertyChangedEventArgs)
    {
        base.OnElementPropertyChanged(sender, propertyChangedEventArgs);

        // Runs only when Source changes to a URL source with a non-blank token, and only before
        // the first load. IsLoaded is set next, so later Source changes are ignored.
        if (propertyChangedEventArgs?.PropertyName != "Source"
            || sender is not ConnectWebView connectWebView
            || connectWebView.Source is not UrlWebViewSource urlWebViewSource
            || connectWebView.IsLoaded
            || string.IsNullOrWhiteSpace(connectWebView.AuthenticationToken))
        {
            return;
        }

        Dictionary<string, string> headers = new()
        {
            ["Authorization"] = $"Bearer {connectWebView.AuthenticationToken}"
        };

        connectWebView.IsLoaded = true;

        Control?.LoadUrl(urlWebViewSource.Url, headers);

        // Allow scripts:
        if (Control is not null)
        {
            Control.Settings.JavaScriptEnabled = true;
        }

        // Getting access to Web Files URLs to open them:
        if (Control is not null)
        {
            // The client and the script bridge keep the element, because they read its IsLoaded
            // flag and call InvokeStarted on it.
            Control.SetWebViewClient(new ExtendedWebViewClient((Element as ConnectWebView)!));
        }
        if (Control is not null)
        {
            // The injected script calls this object by the name "JSInterface", so the two names
            // must stay equal.
            Control.AddJavascriptInterface(
                    new CustomJavaScriptInterface((Element as ConnectWebView)!),
                    "JSInterface");
        }
    }
}

public class ExtendedWebViewClient(ConnectWebView connectWebView) : WebViewClient
{
    public override bool ShouldOverrideUrlLoading(WebView? view, IWebResourceRequest? request)
    {
        if (!connectWebView.IsLoaded)
        {
            return base.ShouldOverrideUrlLoading(view, request);
        }

        if (request?.Url is not null)
        {
            connectWebView.InvokeStarted(request.Url.ToString()!);
        }

        // Returning true stops the WebView from navigating; the URL only goes to the element.
        return true;
    }

    public override void OnPageFinished(WebView? view, string? url)
    {
        base.OnPageFinished(view, url);

        view?.LoadUrl("javascript:(function() { var links = document.getElementsByTagName('a');" +
                    "for (var i = 0; i < links.length; i++) { " +
                    "   links[i].addEventListener('click', function(event) { " +
                    "       event.preventDefault(); " +
                    "       var url = this.href; " +
                    "       JSInterface.onFileDownloaded(url); " +
                    "   });" +
                    "}" +
                    "})()");
    }
}

public class CustomJavaScriptInterface(ConnectWebView connectWebView) : Java.Lang.Object
{
    [Export("onFileDownloaded"), Android.Webkit.JavascriptInterface]
    public void OnFileDownloaded(string url)
    {
        if(url.EndsWith("files/connect/regulamentul%20programului%20connect.docx", StringComparison.OrdinalIgnoreCase)
            || url.Contains("telderio-connect?subId=", StringComparison.OrdinalIgnoreCase))
        {
            connectWebView.InvokeStarted(url);
        }
    }
}
