/*
 * A WebView that carries a loaded flag and an authentication token as two-way bindable properties.
 * It exposes start, finish and failure events that it never raises itself. Other code raises them
 * by calling the matching Invoke method, so the events fire only as often as those methods are
 * called.
 */
using System;
using Xamarin.Forms;

namespace DalvoZo.Core.Controls
{
    public sealed class ConnectWebView : WebView
    {
        public bool IsLoaded
        {
            get { return (bool)GetValue(IsLoadedProperty); }
            set { SetValue(IsLoadedProperty, value); }
        }

        public string AuthenticationToken
        {
            get { return (string)GetValue(AuthenticationTokenProperty); }
            set { SetValue(AuthenticationTokenProperty, value); }
        }

        public event EventHandler LoadingFinished;
        public event EventHandler<WebNavigatingEventArgs> LoadingStart;
        public event EventHandler LoadingFailed;

        public void InvokeCompleted()
        {
            // Handlers receive null rather than EventArgs.Empty, so they must not use the event
            // args.
            LoadingFinished?.Invoke(this, null);
        }

        public void InvokeStarted(string url)
        {
            // The args carry only the url. Their source is null, so handlers should read Url
            // alone.
            LoadingStart?.Invoke(this, new WebNavigatingEventArgs(0, null, url));
        }

        public void InvokeFailed()
        {
            LoadingFailed?.Invoke(this, null);
        }

        #region Properties

        static readonly BindableProperty IsLoadedProperty =
        BindableProperty.Create(nameof(IsLoaded),
            typeof(bool),
            typeof(ConnectWebView),
            false,
            BindingMode.TwoWay);

        static readonly BindableProperty AuthenticationTokenProperty =
        BindableProperty.Create(nameof(AuthenticationToken),
            typeof(string),
            typeof(ConnectWebView),
            null,
            BindingMode.TwoWay);

        #endregion
    }
}
