/*
 * Shows a single content topic in a web view and turns in-page link taps into native app
 * navigation, file downloads or external browser launches. The constructor configures the bound
 * TopicPageViewModel and sizes the layout for fullscreen topics, and on iOS it wires the web
 * view's loading events. Both the navigating and loading-start handlers match the requested URL
 * against the topic's actions by suffix, then hand a match to ProcessTopicActionAsync. Unmatched
 * PDF links are downloaded, with a bearer token attached only when the file shares the topic's
 * scheme and server. OnAppearing saves the current status bar style and OnDisappearing restores
 * it, so the two must run in pairs.
 */
using DalvoZo.Core.ApiClient.Services.Account;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Common;
using DalvoZo.Core.Views.Home;
using DalvoZo.Core.Views.Products;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DalvoZo.Core.Infrastructure;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Action = DalvoZo.Core.Domain.Action;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class TopicPage
    {
        #region Fields

        /// <summary>
        /// The account service is resolved through DependencyInjection, while the status bar and
        /// toast services come from the Xamarin DependencyService.
        /// </summary>
        private readonly IAccountApiService accountApiService;
        private readonly IStatusBarService statusBarService;
        private readonly IToastNotificationService toastNotificationService;

        #endregion

        #region Constructors

        public TopicPage(int topicId, string customerAccessToken)
        {
            // BindingContext must already hold a TopicPageViewModel before InitializeComponent
            // runs; if it held null, the property sets below would throw.
            TopicPageViewModel viewModel = (TopicPageViewModel)BindingContext;
            viewModel.TopicId = topicId;
            viewModel.IsFullscreen = App.FullscreenTopicsIds.Contains(topicId);

            InitializeComponent();

            // This call reads IsFullscreen and NavigationButton, so it must come after both the
            // assignment above and InitializeComponent.
            ResolveStatusBarHeight();

            accountApiService = DependencyInjection.Resolve<IAccountApiService>();
            statusBarService = DependencyService.Get<IStatusBarService>();
            toastNotificationService = DependencyService.Get<IToastNotificationService>();

            if (viewModel.IsFullscreen)
                PageGrid.Margin = new Thickness(-16, -App.StatusBarHeight - 43, -16, -16);

            WebView.AuthenticationToken = customerAccessToken;

            // Only iOS gets the LoadingStart and LoadingFailed handlers; other platforms return
            // here with no web view events attached in this constructor.
            if (Device.RuntimePlatform != Device.iOS)
                return;

            WebView.LoadingStart += WebViewLoadingStartAsync;
            WebView.LoadingFailed += WebViewLoadingFailedAsync;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the status bar style that was active before this page appeared, so OnDisappearing
        /// can put it back.
        /// </summary>
        private StatusBarStyle OldStatusBarStyle { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Fullscreen topics skip the base status bar handling and instead place the 56x46
        /// navigation button just below the status bar.
        /// </summary>
        protected override void ResolveStatusBarHeight()
        {
            TopicPageViewModel viewModel = (TopicPageViewModel)BindingContext;

            if (!viewModel.IsFullscreen)
            {
                base.ResolveStatusBarHeight();
                return;
            }

            AbsoluteLayout.SetLayoutBounds(NavigationButton, new Rectangle(0, App.StatusBarHeight, 56, 46));
        }

        protected override async void OnAppearing()
        {
            TopicPageViewModel viewModel = (TopicPageViewModel)BindingContext;

            OldStatusBarStyle = statusBarService.GetStatusBarTheme();
            statusBarService.SetStatusBarTheme(viewModel.IsFullscreen ? StatusBarStyle.DarkContent : StatusBarStyle.LightContent);

            // Because && binds tighter than ||, initialization is skipped when the context is not
            // a BaseViewModel, or when it is already initialized and does not allow repeated
            // initialization.
            if (!(BindingContext is BaseViewModel viewModelToInitialize)
                || viewModelToInitialize.IsInitialized
                && !viewModelToInitialize.MultipleInitializations)
                return;

            await viewModelToInitialize.InitializeAsync();
        }

        /// <summary>
        /// Relies on OnAppearing having captured OldStatusBarStyle; without it, the enum's default
        /// value would be applied.
        /// </summary>
        protected override void OnDisappearing()
        {
            statusBarService.SetStatusBarTheme(OldStatusBarStyle);
            base.OnDisappearing();
        }

        private async void WebViewNavigatedAsync(object sender, WebNavigatedEventArgs webNavigatedEventArgs)
        {
            // Any navigation result other than Success closes the topic page.
            if (webNavigatedEventArgs.Result == WebNavigationResult.Success)
                return;

            await MainPagesContainerPage.PopAsync(true);
        }

        private async void WebViewNavigatingAsync(object sender, WebNavigatingEventArgs webNavigatingEventArgs)
        {
            TopicPageViewModel viewModel = (TopicPageViewModel)BindingContext;

            // Only the topic's own URL, raw or escaped, may load inside the web view; every other
            // URL is cancelled below.
            if (webNavigatingEventArgs.Url == viewModel.Url
                || webNavigatingEventArgs.Url == Uri.EscapeUriString(viewModel.Url))
                return;

            webNavigatingEventArgs.Cancel = true;

            // The first action in Actions order wins when its Href or non-blank TargetUrl, raw or
            // escaped, is a case-insensitive suffix of the URL.
            ActionModel topicAction =
                viewModel.Topic.Actions.FirstOrDefault(action =>
                    webNavigatingEventArgs.Url.EndsWith(action.Href, StringComparison.OrdinalIgnoreCase)
                    || webNavigatingEventArgs.Url.EndsWith(Uri.EscapeUriString(action.Href),
                        StringComparison.OrdinalIgnoreCase)
                    || (!string.IsNullOrWhiteSpace(action.TargetUrl)
                        && (webNavigatingEventArgs.Url.EndsWith(action.TargetUrl,
                                StringComparison.OrdinalIgnoreCase)
                            || webNavigatingEventArgs.Url.EndsWith(
                                Uri.EscapeUriString(action.TargetUrl),
                                StringComparison.OrdinalIgnoreCase))));

            // A DoNothing match is treated as no match, so the URL stays cancelled and falls
            // through to the PDF check.
            if (topicAction != null && topicAction.Action != Action.DoNothing)
            {
                await ProcessTopicActionAsync(topicAction);
                return;
            }

            // A cancelled URL that is neither an action nor a PDF does nothing further. For a PDF,
            // the file name is the last path segment, so ".../files/terms.pdf" saves as
            // "terms.pdf".
            if (webNavigatingEventArgs.Url.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase))
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    toastNotificationService.LongAlert("Se descarcă...");

                    ILocalStorageService localStorageService = DependencyService.Get<ILocalStorageService>();

                    await localStorageService.DownloadFileAsync(webNavigatingEventArgs.Url,
                        webNavigatingEventArgs.Url.Split('/').Last(),
                        await GetDownloadHeadersAsync(webNavigatingEventArgs.Url));
                });
        }

        /// <summary>
        /// The iOS loading-start path neither cancels the load nor checks the topic URL. Any
        /// matched action is processed, including DoNothing, which ProcessTopicActionAsync ignores.
        /// </summary>
        private async void WebViewLoadingStartAsync(object sender, WebNavigatingEventArgs webNavigatingEventArgs)
        {
            ActionModel topicAction =
                ((TopicPageViewModel)BindingContext).Topic.Actions.FirstOrDefault(action =>
                    webNavigatingEventArgs.Url.EndsWith(action.Href, StringComparison.OrdinalIgnoreCase)
                    || webNavigatingEventArgs.Url.EndsWith(Uri.EscapeUriString(action.Href),
                        StringComparison.OrdinalIgnoreCase)
                    || (!string.IsNullOrWhiteSpace(action.TargetUrl)
                        && (webNavigatingEventArgs.Url.EndsWith(action.TargetUrl,
                                StringComparison.OrdinalIgnoreCase)
                            || webNavigatingEventArgs.Url.EndsWith(
                                Uri.EscapeUriString(action.TargetUrl),
                                StringComparison.OrdinalIgnoreCase))));

            if (topicAction != null)
            {
                await ProcessTopicActionAsync(topicAction);
                return;
            }

            // Only this specific PDF path is downloaded here, and it is always saved under a fixed
            // file name.
            if (webNavigatingEventArgs.Url.EndsWith("images/uploaded/regulamenteup.pdf",
                    StringComparison.InvariantCultureIgnoreCase))
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    toastNotificationService.LongAlert("Se descarcă...");

                    ILocalStorageService localStorageService = DependencyService.Get<ILocalStorageService>();

                    await localStorageService.DownloadFileAsync(webNavigatingEventArgs.Url,
                        "Regulamentul concursului e-up.pdf",
                        await GetDownloadHeadersAsync(webNavigatingEventArgs.Url));
                });
        }

        /// <summary>
        /// Returns an empty dictionary unless both URLs are absolute and share scheme, host and
        /// port. Relative URLs or another server therefore get no Authorization header.
        /// </summary>
        private async Task<Dictionary<string, string>> GetDownloadHeadersAsync(string url)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();

            if (Uri.TryCreate(url, UriKind.Absolute, out Uri fileUri)
                && Uri.TryCreate(((TopicPageViewModel)BindingContext).Url, UriKind.Absolute, out Uri topicUri)
                && Uri.Compare(fileUri, topicUri, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped,
                    StringComparison.OrdinalIgnoreCase) == 0)
                headers.Add("Authorization", $"Bearer {await accountApiService.GetCurrentCustomerTokenAsync()}");

            return headers;
        }

        /// <summary>
        /// Any load failure closes the topic page.
        /// </summary>
        private static async void WebViewLoadingFailedAsync(object sender, EventArgs eventArgs)
        {
            await MainPagesContainerPage.PopAsync(true);
        }

        private static async Task ProcessTopicActionAsync(ActionModel topicAction)
        {
            if (topicAction == null)
                return;

            switch (topicAction.Action)
            {
                case Action.GoToEntity:
                    // A zero EntityId means there is no target, so the action is ignored whatever
                    // its EntityType.
                    if (topicAction.EntityId == 0)
                        break;

                    switch (topicAction.EntityType)
                    {
                        case EntityType.None:
                            break;
                        case EntityType.Category:
                            // ProductsPage takes the category id first and the manufacturer id
                            // second; the unused one is passed as 0, and the Manufacturer case
                            // swaps the two.
                            await MainPagesContainerPage.PushAsync(new ProductsPage(topicAction.EntityId, 0, null,
                                topicAction.EntityName), true);
                            break;
                        case EntityType.Manufacturer:
                            await MainPagesContainerPage.PushAsync(new ProductsPage(0, topicAction.EntityId, null,
                                topicAction.EntityName), true);
                            break;
                        case EntityType.Product:
                            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(topicAction.EntityId), true);
                            break;
                        case EntityType.Topic:
                            // A nested topic reads the stored token rather than reusing the
                            // current page's token.
                            string authenticationToken = await SecureStorage.GetAsync(Defaults.TokenKey);
                            await MainPagesContainerPage.PushAsync(new TopicPage(topicAction.EntityId, authenticationToken)
                            , true);
                            break;
                    }
                    break;

                case Action.GoToPage:
                    // Keeps non-nested types whose full name lies in a sub-namespace of the views
                    // namespace, then takes the first whose name contains TargetUrl
                    // case-insensitively; for example, "cart" would match a type named CartPage.
                    Type pageType = Assembly.GetExecutingAssembly().GetTypes()
                        .Where(type =>
                            (type.MemberType & MemberTypes.TypeInfo) != 0
                            && type.FullName != null
                            && type.FullName.StartsWith(Defaults.ViewsNamespace)
                            && type.FullName != $"{Defaults.ViewsNamespace}.{type.Name}")
                        .FirstOrDefault(type =>
                            type.Name.Contains(topicAction.TargetUrl, StringComparison.InvariantCultureIgnoreCase));

                    if (pageType == null)
                        break;

                    // A parameterless constructor is preferred; the page is wrapped in a
                    // NavigationPage with its bar hidden before being pushed.
                    ConstructorInfo constructorInfo = pageType.GetConstructor(Type.EmptyTypes);
                    if (constructorInfo != null)
                    {
                        NavigationPage page = new NavigationPage(Activator.CreateInstance(pageType) as Page);
                        NavigationPage.SetHasNavigationBar(page, false);

                        await MainPagesContainerPage.PushAsync(page, true);
                        break;
                    }

                    // Otherwise only a single-string constructor whose parameter is named
                    // authenticationToken is used, and it receives the stored token; any other
                    // constructor shape leaves the action ignored.
                    constructorInfo = pageType.GetConstructor(new[]{ typeof(string) });
                    var parameters = constructorInfo?.GetParameters();
                    if (constructorInfo != null && parameters.Length > 0 && parameters[0].Name == "authenticationToken")
                    {
                        string authenticationToken = await SecureStorage.GetAsync(Defaults.TokenKey);
                        NavigationPage page = new NavigationPage(Activator.CreateInstance(pageType,
                            new object[] { authenticationToken }) as Page);
                        NavigationPage.SetHasNavigationBar(page, false);
                        await MainPagesContainerPage.PushAsync(page, true);
                    }
                    break;

                case Action.OpenWeb:
                    // Opens TargetUrl outside the app through the platform launcher.
                    await Launcher.OpenAsync(topicAction.TargetUrl);
                    break;
            }
        }
        #endregion
    }
}
