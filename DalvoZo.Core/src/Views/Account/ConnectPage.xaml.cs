/*
 * Hosts a web view for the subscription "connect" area, signed in with the token passed to the
 * constructor, and turns certain in-page navigations into native app actions. OnAppearing saves
 * and replaces the status bar style and initializes the view model, and OnDisappearing restores
 * the saved style. WebViewNavigating cancels every navigation except to the view model's current
 * Url. WebViewLoadingStartAsync matches the URL against a fixed chain of patterns: it opens
 * billing or login pages, downloads a document, or calls the view model's cancel, continue or
 * retry subscription methods by id. Navigation or load failures pop the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Services.Account;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Infrastructure;
using DalvoZo.Core.Localization;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Account;
using DalvoZo.Core.Views.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ConnectPage : BaseContentPage<ConnectPageViewModel>
    {
        /// <summary>
        /// Set once in the constructor; accountApiService supplies the bearer token used for the
        /// document download.
        /// </summary>
        private readonly IAccountApiService accountApiService;
        private readonly IStatusBarService statusBarService;
        private readonly IToastNotificationService toastNotificationService;

        public ConnectPage(string authenticationToken)
        {
            InitializeComponent();

            // Must follow InitializeComponent, because it positions NavigationButton, which the
            // XAML creates.
            ResolveStatusBarHeight();

            accountApiService = DependencyInjection.Resolve<IAccountApiService>();

            statusBarService = DependencyService.Get<IStatusBarService>();
            
            toastNotificationService = DependencyService.Get<IToastNotificationService>();

            // The negative margins pull the grid up under the status bar and stretch it past the
            // bottom; with a status bar height of 24 the top margin is -50.
            PageGrid.Margin = new Thickness(0, -App.StatusBarHeight - 26, 0, -16);

            WebView.AuthenticationToken = authenticationToken;

            // Kept so the cancel and continue branches can rebuild this page with the same token.
            AuthenticationToken = authenticationToken;
        }

        private string AuthenticationToken { get; }

        /// <summary>
        /// Filled in OnAppearing and read back in OnDisappearing.
        /// </summary>
        private Xamarin.CommunityToolkit.Effects.StatusBarStyle OldStatusBarStyle { get; set; }

        protected override void ResolveStatusBarHeight()
        {
            // Places a fixed 56 by 46 button just below the status bar, at y equal to its height.
            AbsoluteLayout.SetLayoutBounds(NavigationButton, new Rectangle(0, App.StatusBarHeight, 56, 46));
        }

        protected override async void OnAppearing()
        {
            // Saved before overwriting so OnDisappearing can put back whatever style the previous
            // page used.
            OldStatusBarStyle = statusBarService.GetStatusBarTheme();
            statusBarService.SetStatusBarTheme(Xamarin.CommunityToolkit.Effects.StatusBarStyle.DarkContent);

            MainPagesContainerPage.SetNavigationBarVisibility(false);

            // Without a BaseViewModel binding context the status bar and navigation bar changes
            // still apply, but no initialization runs.
            if (!(BindingContext is BaseViewModel baseViewModel))
            {
                return;
            }

            // Coming back to the page skips a repeat initialization unless the view model allows
            // several.
            if (baseViewModel.IsInitialized && !baseViewModel.MultipleInitializations)
            {
                return;
            }

            await baseViewModel.InitializeAsync();
        }

        protected override void OnDisappearing()
        {
            statusBarService.SetStatusBarTheme(OldStatusBarStyle);
            base.OnDisappearing();
        }

        private async void WebViewNavigatedAsync(object sender, WebNavigatedEventArgs webNavigatedEventArgs)
        {
            // Any result other than Success leaves the page.
            if (webNavigatedEventArgs.Result != WebNavigationResult.Success)
            {
                await MainPagesContainerPage.PopAsync();
            }
        }

        private void WebViewNavigating(object sender, WebNavigatingEventArgs webNavigatingEventArgs)
        {
            var connectPageViewModel = (ConnectPageViewModel) BindingContext;
            // The reported URL may come back escaped, so both the raw and the escaped form of the
            // view model's Url are accepted.
            if (webNavigatingEventArgs.Url == connectPageViewModel.Url || webNavigatingEventArgs.Url == Uri.EscapeUriString(connectPageViewModel.Url))
            {
                return;
            }

            // All other navigations are cancelled here; the loading-start handler decides what, if
            // anything, they trigger.
            webNavigatingEventArgs.Cancel = true;
            
            if (webNavigatingEventArgs.Url.EndsWith("customer/subscription/connect"))
            {
                WebView.IsLoaded = false;
                // With "?onlyContent" appended, a later navigation to the new Url passes the
                // equality check above.
                connectPageViewModel.Url = $"{webNavigatingEventArgs.Url}?onlyContent";
            }
        }

        private async void WebViewLoadingStartAsync(object sender, WebNavigatingEventArgs webNavigatingEventArgs)
        {
            var connectPageViewModel = (ConnectPageViewModel) BindingContext;
            // Branches are tested in order and only the first match runs; the encoded "%2F" forms
            // are login redirects, the plain forms are direct customer paths.
            if (webNavigatingEventArgs.Url.EndsWith("customer/subscription/connect"))
            {
                WebView.IsLoaded = false;
                connectPageViewModel.Url = $"{webNavigatingEventArgs.Url}?onlyContent";
            }
            else if (webNavigatingEventArgs.Url.EndsWith("login?returnUrl=/telderio-connect"))
            {
                // The three secure-storage reads start together and are awaited as one tuple
                // below.
                var emailTask = Task.Run(() => SecureStorage.GetAsync(Defaults.EmailKey));
                var secretTask = Task.Run(() => SecureStorage.GetAsync(Defaults.SecretKey));
                var externalAccessTokenTask = Task.Run(() => SecureStorage.GetAsync(Defaults.ExternalAccessTokenKey));

                var (email, secret, externalAccess) = await (emailTask, secretTask, externalAccessTokenTask);
                // Needs an email plus either a secret or an external access token; an email with
                // an empty secret but a token still opens the billing address page.
                if (!string.IsNullOrWhiteSpace(email) && (!string.IsNullOrWhiteSpace(secret) || !string.IsNullOrWhiteSpace(externalAccess)))
                {
                    await MainPagesContainerPage.PushAsync(new ConnectBillingAddressPage());
                }
                else
                {
                    // Without stored credentials this page is removed before the login page is
                    // pushed.
                    await MainPagesContainerPage.PopAsync();
                    await MainPagesContainerPage.PushAsync(new LoginPage());
                }
            }
            else if (webNavigatingEventArgs.Url.EndsWith("files/connect/regulamentul%20programului%20connect.docx", StringComparison.InvariantCultureIgnoreCase))
            {
                // The toast, token request and download all run on the main thread; the token goes
                // in an Authorization Bearer header.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    toastNotificationService.LongAlert("Se descarcă...");

                    var localStorageService = DependencyService.Get<ILocalStorageService>();

                    var url = webNavigatingEventArgs.Url;
                    Dictionary<string, string> headers = new Dictionary<string, string>()
                    {
                        { "Authorization", "Bearer " + await accountApiService.GetCurrentCustomerTokenAsync() }
                    };
                    await localStorageService.DownloadFileAsync(url, "Regulamentul programului Connect.docx", headers);
                });
            }
            else if (webNavigatingEventArgs.Url.Contains("login?returnUrl=%2Fcustomer%2Fcancel-resubscribe%2F", StringComparison.InvariantCultureIgnoreCase))
            {
                // The id is the text after the last "%2F"; for "...cancel-resubscribe%2F42" adding
                // 3 skips "%2F" and int.Parse reads 42, so the URL must end with the number.
                var slashIndex = webNavigatingEventArgs.Url.LastIndexOf("%2F", StringComparison.InvariantCultureIgnoreCase);
                var subscriptionId = int.Parse(webNavigatingEventArgs.Url[(slashIndex + 3)..]);

                await connectPageViewModel.CancelResubscribeAsync(subscriptionId);

                // After an encoded-form action the same page is reloaded on the main thread
                // instead of being replaced.
                Device.BeginInvokeOnMainThread(WebView.Reload);
            }
            else if (webNavigatingEventArgs.Url.Contains("customer/cancel-resubscribe/", StringComparison.InvariantCultureIgnoreCase))
            {
                // The plain form ends with "/id"; for ".../cancel-resubscribe/7" the text after
                // the last slash gives 7.
                var slashIndex = webNavigatingEventArgs.Url.LastIndexOf("/", StringComparison.InvariantCultureIgnoreCase);
                var subscriptionId = int.Parse(webNavigatingEventArgs.Url[(slashIndex + 1)..]);

                await connectPageViewModel.CancelResubscribeAsync(subscriptionId);

                // Replaces this page with a fresh ConnectPage built from the saved token.
                await MainPagesContainerPage.PopAsync();
                await MainPagesContainerPage.PushAsync(new ConnectPage(AuthenticationToken));
            }
            else if (webNavigatingEventArgs.Url.Contains("login?returnUrl=%2Fcustomer%2Fcontinue-resubscribe%2F", StringComparison.InvariantCultureIgnoreCase))
            {
                var slashIndex = webNavigatingEventArgs.Url.LastIndexOf("%2F", StringComparison.InvariantCultureIgnoreCase);
                var subscriptionId = int.Parse(webNavigatingEventArgs.Url[(slashIndex + 3)..]);

                await connectPageViewModel.ContinueResubscribeAsync(subscriptionId);

                Device.BeginInvokeOnMainThread(WebView.Reload);
            }
            else if (webNavigatingEventArgs.Url.Contains("customer/continue-resubscribe/", StringComparison.InvariantCultureIgnoreCase))
            {
                var slashIndex = webNavigatingEventArgs.Url.LastIndexOf("/", StringComparison.InvariantCultureIgnoreCase);
                var subscriptionId = int.Parse(webNavigatingEventArgs.Url[(slashIndex + 1)..]);

                await connectPageViewModel.ContinueResubscribeAsync(subscriptionId);

                await MainPagesContainerPage.PopAsync();
                await MainPagesContainerPage.PushAsync(new ConnectPage(AuthenticationToken));
            }
            else if (webNavigatingEventArgs.Url.Contains("login?returnUrl=%2Fcustomer%2Fretry-subscription-payment%2F", StringComparison.InvariantCultureIgnoreCase))
            {
                var slashIndex = webNavigatingEventArgs.Url.LastIndexOf("%2F", StringComparison.InvariantCultureIgnoreCase);
                var subscriptionId = int.Parse(webNavigatingEventArgs.Url[(slashIndex + 3)..]);

                // Retry branches only call the view model; the page is neither reloaded nor
                // replaced.
                await connectPageViewModel.RetrySubscriptionPaymentAsync(subscriptionId);
            }
            else if (webNavigatingEventArgs.Url.Contains("customer/retry-subscription-payment/", StringComparison.InvariantCultureIgnoreCase))
            {
                var slashIndex = webNavigatingEventArgs.Url.LastIndexOf("/", StringComparison.InvariantCultureIgnoreCase);
                var subscriptionId = int.Parse(webNavigatingEventArgs.Url[(slashIndex + 1)..]);

                await connectPageViewModel.RetrySubscriptionPaymentAsync(subscriptionId);
            }
            else if (webNavigatingEventArgs.Url.Contains("telderio-connect?subId=", StringComparison.InvariantCultureIgnoreCase))
            {
                // Reads subId from the query string; "...telderio-connect?subId=15" opens the
                // billing address page for subscription 15.
                var query = new Uri(webNavigatingEventArgs.Url).Query;

                NameValueCollection queryParameters = System.Web.HttpUtility.ParseQueryString(query);
                int subscriptionId = int.Parse(queryParameters["subId"]);

                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await MainPagesContainerPage.PushAsync(new ConnectBillingAddressPage(subscriptionId));
                });
            }
        }

        private async void WebViewLoadingFailedAsync(object sender, EventArgs eventArgs)
        {
            // A load failure leaves the page, as a failed navigation does.
            await MainPagesContainerPage.PopAsync();
        }
    }
}
