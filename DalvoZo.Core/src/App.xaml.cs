/*
 * Boots the Xamarin.Forms app and routes incoming links and notification actions to pages. The
 * constructor resolves services, shows a loading or no-internet page, and wipes secure storage on
 * the first run. OnStart then runs the startup sequence in order: update check, upload of logs
 * saved offline, silent login, contest settings, the main container page, pending link or
 * notification routing, and finally the choice between stories and the normal navigation bar.
 * OpenAppLinkAsync pushes pages straight away and also leaves state behind (reset-password fields,
 * IsOpenConnectPage, UrlRecord) for OnStart when the main container is not showing yet.
 * Connectivity changes push or close a no-internet page, and on recovery restart the sequence
 * through SendStart. In both async flows, a CustomException's message is shown as a long toast and
 * any other exception as a generic short toast.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.ApiClient.Dtos.Logging;
using DalvoZo.Core.ApiClient.Services.Common;
using DalvoZo.Core.ApiClient.Services.Logging;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Infrastructure;
using DalvoZo.Core.Localization;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.Models.Settings;
using DalvoZo.Core.Services.Account;
using DalvoZo.Core.Services.Common;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.Services.Stories;
using DalvoZo.Core.Views;
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Home;
using DalvoZo.Core.Views.Products;
using DalvoZo.Core.ApiClient.Services;
using iOSPage = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using StatusBarHiddenMode = Xamarin.Forms.PlatformConfiguration.iOSSpecific.StatusBarHiddenMode;

namespace DalvoZo.Core
{
    public sealed partial class App : Application
    {
        #region Properties

        /// <summary>
        /// Resolved once in the constructor. The account, common, logging and stories services come
        /// from the app's DependencyInjection container; the notification, status bar and toast
        /// services come from the Xamarin.Forms DependencyService.
        /// </summary>
        private readonly IAccountService accountService;
        private readonly ICommonService commonService;
        private readonly ILoggingApiService loggingApiService;
        private readonly INotificationService notificationService;
        private readonly IStatusBarService statusBarService;
        private readonly IStoriesService storiesService;
        private readonly IToastNotificationService toastNotificationService;

        /// <summary>
        /// Reset-password link data stored by OpenAppLinkAsync. OnStart pushes the reset page from
        /// it when only HomePage is on the main navigation stack, then clears all three fields.
        /// </summary>
        private string ResetPasswordToken { get; set; }
        private string ResetPasswordEmail { get; set; }
        private Guid ResetPasswordCustomerGuid { get; set; }
        /// <summary>
        /// Set only when a PasswordRecovery link fails with a CustomException. OnStart shows it as
        /// a long toast and resets it to an empty string.
        /// </summary>
        private string ResetPasswordErrorMessage { get; set; }
        /// <summary>
        /// Raised after a connect link is handled. OnStart clears it and pushes a ConnectPage again
        /// if the stack holds only HomePage.
        /// </summary>
        private bool IsOpenConnectPage { get; set; }

        #endregion

        #region Service Properties

        /// <summary>
        /// Chooses the store queried for update settings on non-iOS platforms: true means Google
        /// Play, false means AppGallery.
        /// </summary>
        public static bool IsGooglePlayServicesAvailable { get; set; }
        /// <summary>
        /// Set to true by OnStart only when the server time falls inside the shifted contest
        /// window. No shown code sets it back to false.
        /// </summary>
        public static bool IsVisibleContestContent { get; private set; }

        #endregion

        #region Static Properties

        /// <summary>
        /// Rebuilt on each full OnStart as a one-element list holding ContestTopicId.
        /// </summary>
        public static List<int> FullscreenTopicsIds;

        /// <summary>
        /// The contest values below start from Defaults on every OnStart. A server setting replaces
        /// a default only when it is present and parses.
        /// </summary>
        public static int ContestTopicId { get; private set; }
        public static decimal ContestSignUpValue { get; private set; }
        public static DateTime ContestStartDate { get; private set; }
        public static DateTime ContestEndDate { get; private set; }
        /// <summary>
        /// Defaults to the hex colour set in OnStart. Any value present for the colour setting is
        /// passed straight to Color.FromHex.
        /// </summary>
        public static Color ContestColor { get; private set; }

        /// <summary>
        /// Assigned in the constructor so that the static CheckInternetConnectivityAsync can call
        /// SendStart on the running app.
        /// </summary>
        public static App Instance { get; private set; }

        /// <summary>
        /// Created lazily by whichever of OnStart or OpenAppLinkAsync runs first, then reused.
        /// </summary>
        public static IMapper Mapper { get; private set; }

        public static double StatusBarHeight { get; set; }

        public static double BottomBarHeight { get; set; }

        public static bool AndroidHasNotch { get; set; }

        /// <summary>
        /// When true, OnStart skips the whole update check, including the store request.
        /// </summary>
        public static bool ContinueWithoutUpdate { get; set; }

        /// <summary>
        /// The last resolved link target, kept until it is routed: OnStart routes one that arrived
        /// during startup and clears it with the notification action once stories are decided.
        /// </summary>
        public static UrlRecordModel UrlRecord { get; private set; }

        /// <summary>
        /// Read by OnStart to push an entity or page after the pending-link routing, and set to
        /// null at the end of a successful OnStart.
        /// </summary>
        public static ActionModel NotificationAction { get; set; }

        /// <summary>
        /// While true, OnStart returns at once. CheckInternetConnectivityAsync reads it so that it
        /// neither pushes a second no-internet page nor closes one that is not shown.
        /// </summary>
        public static bool IsInternetErrorPageDisplayed { get; set; }

        public static bool IsServerErrorPageDisplayed { get; set; }

        /// <summary>
        /// One-shot flag. OnStart clears it before starting the notification hub, so the hub is
        /// started once per request.
        /// </summary>
        public static bool NeedsStartNotification { get; set; }

        #endregion

        #region Ctor

        /// <summary>
        /// The order matters: InitializeComponent first, then connectivity and localization, and
        /// DependencyInjection.Initialize before any Resolve call.
        /// </summary>
        public App()
        {
            InitializeComponent();

            // A static handler subscribed for the life of the app; every network change runs
            // CheckInternetConnectivityAsync.
            Connectivity.ConnectivityChanged += ConnectivityChangedAsync;

            // Binds the localization manager to AppResources, so the culture set later in OnStart
            // switches the resource strings.
            LocalizationResourceManager.Current.Init(AppResources.ResourceManager);

            // Dependency Injection
            DependencyInjection.Initialize();

            // Services
            accountService = DependencyInjection.Resolve<IAccountService>();
            commonService = DependencyInjection.Resolve<ICommonService>();
            loggingApiService = DependencyInjection.Resolve<ILoggingApiService>();
            storiesService = DependencyInjection.Resolve<IStoriesService>();
            notificationService = DependencyService.Resolve<INotificationService>();
            statusBarService = DependencyService.Resolve<IStatusBarService>();
            toastNotificationService = DependencyService.Resolve<IToastNotificationService>();

            // Set before MainPage is assigned so that Instance is available to connectivity
            // handling from the first page on.
            Instance = this;
            // The first page depends only on current network access. OnStart checks the network
            // again before doing any work.
            MainPage = Connectivity.NetworkAccess == NetworkAccess.Internet
                ? new LoadingPage()
                : new NoInternetConnectionPage();

            if(Settings.FirstRun)
            {
                // Clearing the Keychain, since unlike the Preferences it is not wiped on uninstall
                SecureStorage.RemoveAll();

                // Cleared right after the wipe, so the keychain is emptied only on the first
                // launch after an install.
                Settings.FirstRun = false;
            }
        }

        #endregion

        #region Lifecycle events

        /// <summary>
        /// Async void: the platform continues at the first await. Every step is inside the try, so
        /// failures end as toasts, and a failure leaves whatever page was set last.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();

            // A no-internet page is showing. Startup resumes when CheckInternetConnectivityAsync
            // sees the network return and calls SendStart.
            if(IsInternetErrorPageDisplayed)
                return;

            try
            {
                if(NeedsStartNotification)
                {
                    // Cleared before the call, so a later OnStart does not start the hub again.
                    NeedsStartNotification = false;

                    notificationService.StartNotificationHub();
                }

                // Mapper
                if(Mapper == null)
                    Mapper = await Mapping.MapperConfiguration.CreateMapperAsync();

                // Check internet connectivity
                if(Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    // Startup stops here with the no-internet page. None of the later steps run
                    // until OnStart is invoked again.
                    MainPage = new NoInternetConnectionPage();
                    return;
                }

                // Localization
                LocalizationResourceManager.Current.PropertyChanged += (_, _) =>
                {
                    // Keeps AppResources in step with the selected culture. Only the main
                    // container is recreated so that its pages rebuild with the new strings; other
                    // pages stay as they are.
                    AppResources.Culture = LocalizationResourceManager.Current.CurrentCulture;

                    if(MainPage is MainPagesContainerPage)
                        MainPage = new MainPagesContainerPage();
                };

                if(!ContinueWithoutUpdate)
                {
                    // Both numbers start at 0, so any positive server value replaces them. For
                    // example, server values 120 (mandatory) and 125 (optional) with installed
                    // build 122 give an optional update page.
                    int mandatoryUpdateBuildNumber = 0;
                    int optionalUpdateBuildNumber = 0;

                    // iOS always asks the App Store. Other platforms ask Google Play or
                    // AppGallery, depending on IsGooglePlayServicesAvailable.
                    var store = Device.RuntimePlatform == Device.iOS
                        ? Store.AppStore
                        : IsGooglePlayServicesAvailable
                            ? Store.GooglePlay
                            : Store.AppGallery;

                    // Check for updates
                    var updateSettingsModel = await commonService.GetUpdateSettingsAsync(store);
                    // With no update settings, the update check is skipped and startup continues.
                    if(updateSettingsModel != null)
                    {
                        if(mandatoryUpdateBuildNumber < updateSettingsModel.MandatoryUpdateBuildNumber)
                            mandatoryUpdateBuildNumber = updateSettingsModel.MandatoryUpdateBuildNumber;

                        if(optionalUpdateBuildNumber < updateSettingsModel.OptionalUpdateBuildNumber)
                            optionalUpdateBuildNumber = updateSettingsModel.OptionalUpdateBuildNumber;

                        // The build string must be an integer; Convert.ToInt32 throws on any other
                        // text, which ends in the generic error toast.
                        int installedBuildNumber = Convert.ToInt32(AppInfo.BuildString);
                        if(installedBuildNumber < mandatoryUpdateBuildNumber || installedBuildNumber < optionalUpdateBuildNumber)
                        {
                            // The flag is true when the update is mandatory. Startup stops on this
                            // page either way.
                            MainPage = new UpdateAppPage(installedBuildNumber < mandatoryUpdateBuildNumber);

                            return;
                        }
                    }
                }

                // Logs
                string logsJson = await SecureStorage.GetAsync(Defaults.NoConnectionLogsKey);
                if(!string.IsNullOrWhiteSpace(logsJson))
                {
                    // The JSON is deserialized by wrapping it in a RestSharp response, so the same
                    // serializer as the API services reads it.
                    var logDtos = BaseApiService.SystemTextJsonSerializer.Deserialize<IList<LogDto>>(new RestSharp.RestResponse { Content = logsJson });

                    var (publicIpAddressCode, publicIpAddressDto) = await DependencyInjection.Resolve<IIpifyApiService>().GetCurrentPublicIpAddressAsync();
                    // Any status other than OK leaves the address null, and logs are then tagged
                    // with "(Offline)" alone.
                    string ipAddress = publicIpAddressCode == HttpStatusCode.OK ? publicIpAddressDto.Ip : null;
                    foreach(var logDto in logDtos)
                    {
                        // Marks each log as recorded offline: the public IP followed by "
                        // (Offline)" when known, otherwise just "(Offline)".
                        logDto.IpAddress = !string.IsNullOrWhiteSpace(ipAddress) ? $"{ipAddress} (Offline)" : "(Offline)";
                    }

                    // All inserts and the reset of the stored JSON to an empty string run at the
                    // same time. The empty string makes later starts skip this block.
                    List<Task> tasks = logDtos.Select(loggingApiService.InsertLogAsync).Cast<Task>().ToList();
                    tasks.Add(SecureStorage.SetAsync(Defaults.NoConnectionLogsKey, string.Empty));

                    await Task.WhenAll(tasks);
                }

                // Login with the stored credentials
                var (email, secret) = await (Task.Run(async () => await SecureStorage.GetAsync(Defaults.EmailKey)),
                    Task.Run(async () => await SecureStorage.GetAsync(Defaults.SecretKey)));

                // Signs in silently with whatever credentials were stored. A culture name in the
                // response replaces the app's language and is saved for later use.
                var authenticateResponse = await accountService.AuthenticateAsync(email, secret, false, true);
                if(!string.IsNullOrWhiteSpace(authenticateResponse.CurrentLanguageCultureName))
                {
                    // This raises the PropertyChanged handler above. Because the main container is
                    // not shown yet at this point, the handler only updates AppResources.Culture.
                    LocalizationResourceManager.Current.CurrentCulture =
                        new CultureInfo(authenticateResponse.CurrentLanguageCultureName);

                    await SecureStorage.SetAsync(Defaults.CurrentLanguageCultureNameKey, authenticateResponse.CurrentLanguageCultureName);
                }

                // A negative frequency turns stories off (see skipStories below).
                double storiesDisplayFrequencyInHours = await storiesService.GetStoriesDisplayFrequencyAsync();
                // When the server time is null, contest content stays hidden for this start.
                DateTime? serverTime = await commonService.GetServerTimeAsync();

                // Settings
                var keyValuePairs = await commonService.GetSettingsAsync(new List<string> { Defaults.ContestTopicIdSetting,
                    Defaults.ContestSignUpValueSetting,
                    Defaults.ContestStartDateSetting,
                    Defaults.ContestEndDateSetting,
                    Defaults.ContestColorSetting});

                // Fullscreen topics
                ContestTopicId = Defaults.ContestTopicId;
                if(keyValuePairs.TryGetValue(Defaults.ContestTopicIdSetting, out string topicId) &&
                   int.TryParse(topicId, out int id))
                    ContestTopicId = id;
                // The contest topic is the only topic listed as fullscreen.
                FullscreenTopicsIds = new List<int> { ContestTopicId };

                ContestSignUpValue = Defaults.ContestSignUpValue;
                // Each of these values falls back to its default when the key is missing or does
                // not parse; for example, "12.50" gives 12.50 and "abc" keeps the default.
                // DateTime.TryParse and decimal.TryParse use the current culture.
                if(keyValuePairs.TryGetValue(Defaults.ContestSignUpValueSetting, out string minimumAmount) &&
                   decimal.TryParse(minimumAmount, out decimal value))
                    ContestSignUpValue = value;

                ContestStartDate = Defaults.ContestStartDate;
                if(keyValuePairs.TryGetValue(Defaults.ContestStartDateSetting, out string startValue) &&
                   DateTime.TryParse(startValue, out DateTime startDate))
                    ContestStartDate = startDate;

                ContestEndDate = Defaults.ContestEndDate;
                if(keyValuePairs.TryGetValue(Defaults.ContestEndDateSetting, out string endValue) &&
                   DateTime.TryParse(endValue, out DateTime endDate))
                    ContestEndDate = endDate;

                ContestColor = Color.FromHex("#60bfd8");
                if(keyValuePairs.TryGetValue(Defaults.ContestColorSetting, out string colorValue))
                    ContestColor = Color.FromHex(colorValue);

                // The window is shifted two hours earlier at both ends. For example, a contest
                // from 10:00 to 20:00 is visible for server times from 08:00 to 18:00 inclusive.
                if(serverTime != null)
                    if(ContestStartDate.Subtract(new TimeSpan(2, 0, 0)) <= serverTime &&
                       (DateTime)serverTime <= ContestEndDate.Subtract(new TimeSpan(2, 0, 0)))
                    {
                        IsVisibleContestContent = true;
                    }

                // A server state page set during startup stays.
                if(MainPage is ServerErrorPage or ServerMaintenancePage or BlackFridayCountdownPage)
                    return;

                // Main page
                MainPage = new MainPagesContainerPage();

                // An iOS-specific setting that keeps the status bar visible on the new container;
                // other platforms ignore it.
                iOSPage.SetPrefersStatusBarHidden(MainPage.On<iOS>(), StatusBarHiddenMode.False);

                // Pending link routing runs only when nothing has been pushed over HomePage yet.
                // Only the first match among reset link, reset error, connect request and URL
                // record is used.
                if(MainPagesContainerPage.MainNavigation.NavigationStack.Count == 1 &&
                   MainPagesContainerPage.MainNavigation.NavigationStack.First() is HomePage)
                {
                    if(!string.IsNullOrWhiteSpace(ResetPasswordToken))
                    {
                        await MainPagesContainerPage.PushAsync(new PasswordRecoveryResetPasswordPage(ResetPasswordToken,
                            ResetPasswordEmail, ResetPasswordCustomerGuid), true);
                        // Cleared after the push so that a later start does not reopen the reset
                        // page.
                        ResetPasswordToken = null;
                        ResetPasswordEmail = null;
                        ResetPasswordCustomerGuid = Guid.Empty;
                    }
                    // Link error
                    else if(!string.IsNullOrWhiteSpace(ResetPasswordErrorMessage))
                    {
                        toastNotificationService.LongAlert(ResetPasswordErrorMessage);
                        ResetPasswordErrorMessage = string.Empty;
                    }
                    // Connect
                    else if(IsOpenConnectPage)
                    {
                        // Cleared before the awaits so the connect page is pushed at most once per
                        // link.
                        IsOpenConnectPage = false;
                        string token = await SecureStorage.GetAsync(Defaults.TokenKey);
                        await MainPagesContainerPage.PushAsync(new ConnectPage(token), true);
                    }
                    else
                        switch(UrlRecord?.EntityName)
                        {
                            // The ProductsPage id goes in the first argument for categories and in
                            // the second for manufacturers, with the other one set to 0. Category
                            // and manufacturer links also switch the bar to the search tab.
                            case "Product":
                                await MainPagesContainerPage.PushAsync(new ProductDetailsPage(UrlRecord.EntityId), true);
                                break;

                            case "Category":
                                MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;
                                await MainPagesContainerPage.PushAsync(
                                    new ProductsPage(UrlRecord.EntityId, 0, null, string.Empty, false), true);
                                break;

                            case "Manufacturer":
                                MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;
                                await MainPagesContainerPage.PushAsync(
                                    new ProductsPage(0, UrlRecord.EntityId, null, string.Empty, false), true);
                                break;
                        }
                }

                // Custom page after notification action
                if(NotificationAction?.Action != null)
                    switch(NotificationAction.Action)
                    {
                        // Entity actions with an EntityId of 0 push nothing.
                        case Domain.Action.GoToEntity:
                            if(NotificationAction.EntityId != 0)
                                switch(NotificationAction.EntityType)
                                {
                                    case EntityType.None:
                                        break;

                                    case EntityType.Product:
                                        await MainPagesContainerPage.PushAsync(new ProductDetailsPage(NotificationAction.EntityId), true);
                                        break;

                                    case EntityType.Manufacturer:
                                        await MainPagesContainerPage.PushAsync(
                                            new ProductsPage(0, NotificationAction.EntityId, null, NotificationAction.EntityName, false), true);
                                        break;

                                    // The topic page receives the stored auth token, which may be
                                    // null when no token is saved.
                                    case EntityType.Topic:
                                        string authenticationToken = await SecureStorage.GetAsync(Defaults.TokenKey);
                                        await MainPagesContainerPage.PushAsync(new TopicPage(NotificationAction.EntityId,
                                            authenticationToken), true);
                                        break;

                                    case EntityType.Category:
                                        await MainPagesContainerPage.PushAsync(new ProductsPage(NotificationAction.EntityId, 0, null,
                                            NotificationAction.EntityName, false), true);
                                        break;

                                    default:
                                        // An unlisted entity type throws. The catch below turns
                                        // this into the generic short toast, and the clearing at
                                        // the end of the try does not run.
                                        throw new ArgumentOutOfRangeException();
                                }
                            break;
                        case Domain.Action.GoToPage:
                            // Looks only at non-nested types in sub-namespaces of ViewsNamespace
                            // (types declared directly in it are excluded). It takes the first one
                            // whose name contains TargetUrl, ignoring case; for example, "cart"
                            // matches any such type with "Cart" in its name.
                            var pageType = Assembly.GetExecutingAssembly().GetTypes()
                                .Where(type => (type.MemberType & MemberTypes.TypeInfo) != 0 &&
                                               type.FullName != null && type.FullName.StartsWith(Defaults.ViewsNamespace) &&
                                               type.FullName != Defaults.ViewsNamespace + "." + type.Name).FirstOrDefault(type =>
                                    type.Name.Contains(NotificationAction.TargetUrl,
                                        StringComparison.InvariantCultureIgnoreCase));
                            if(pageType != null)
                            {
                                // A parameterless constructor is preferred. Otherwise only a
                                // single string parameter named authenticationToken is accepted,
                                // and any other shape pushes nothing.
                                var parameterlessConstructor = pageType.GetConstructor(Type.EmptyTypes);

                                if(parameterlessConstructor != null)
                                {
                                    // The page is wrapped in a NavigationPage with the bar hidden,
                                    // so it can push its own pages.
                                    var page = new NavigationPage(Activator.CreateInstance(pageType) as Page);
                                    NavigationPage.SetHasNavigationBar(page, false);

                                    await MainPagesContainerPage.PushAsync(page, true);
                                }
                                else
                                {
                                    var authenticationTokenConstructor = pageType.GetConstructor(new[] { typeof(string) });

                                    if(authenticationTokenConstructor != null &&
                                       authenticationTokenConstructor.GetParameters()[0].Name == "authenticationToken")
                                    {
                                        // Read at this point so the page receives the token as
                                        // currently stored.
                                        string authenticationToken = await SecureStorage.GetAsync(Defaults.TokenKey);
                                        var page = new NavigationPage(
                                            Activator.CreateInstance(pageType, authenticationToken) as Page);
                                        NavigationPage.SetHasNavigationBar(page, false);

                                        await MainPagesContainerPage.PushAsync(page, true);
                                    }
                                }
                            }
                            break;
                    }

                // Stored with the invariant culture when stories were last shown. When nothing is
                // stored, Convert.ToDateTime returns DateTime.MinValue, so the time check never
                // blocks stories.
                var lastTimeDisplayedDateTimeString = await SecureStorage.GetAsync(Defaults.StoriesLastTimeDisplayedKey);
                var lastTimeDisplayedDateTime = Convert.ToDateTime(lastTimeDisplayedDateTimeString, CultureInfo.InvariantCulture);

                // Stories are skipped when turned off, when shown too recently, or when a link or
                // an entity/page action is pending. For example, a frequency of 24 with the last
                // show at 08:00 UTC skips them until 08:00 UTC the next day inclusive.
                bool skipStories = storiesDisplayFrequencyInHours < 0 || DateTime.UtcNow <= lastTimeDisplayedDateTime.AddHours(storiesDisplayFrequencyInHours) ||
                                   UrlRecord != null || NotificationAction != null &&
                                   NotificationAction.Action is Domain.Action.GoToEntity or Domain.Action.GoToPage;
                if(skipStories)
                {

                    // Platform-specific reveal of the status bar when stories are skipped.
                    switch(Device.RuntimePlatform)
                    {
                        case Device.Android:
                            statusBarService.ShowStatusBar();
                            break;
                        case Device.iOS:
                            statusBarService.MakeTransparentStatusBar();
                            break;
                    }

                    // Status bar style
                    if(UrlRecord is { EntityName: "Product" or "Category" or "Manufacturer" } ||
                       NotificationAction != null)
                        statusBarService.SetStatusBarTheme(Xamarin.CommunityToolkit.Effects.StatusBarStyle.LightContent);

                    MainPagesContainerPage.SetNavigationBarVisibility(true);
                }
                else
                {
                    // The time is stamped before the stories page is pushed, so the next interval
                    // counts from now.
                    await SecureStorage.SetAsync(Defaults.StoriesLastTimeDisplayedKey,
                        DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));

                    await MainPagesContainerPage.PushAsync(new StoriesPage(), true);
                }

                // Each link and notification action is routed once.
                UrlRecord = null;
                NotificationAction = null;
            }
            catch(Exception ex)
            {
                // Failures at any step end startup with a toast: a CustomException shows its own
                // message for longer, and anything else shows the generic message briefly.
                switch(ex)
                {
                    case CustomException customException:
                        toastNotificationService.LongAlert(customException.Message);
                        break;
                    default:
                        toastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards every app-link request to OpenAppLinkAsync, which catches its own exceptions.
        /// </summary>
        protected override async void OnAppLinkRequestReceived(Uri uri)
        {
            base.OnAppLinkRequestReceived(uri);

            await OpenAppLinkAsync(uri);
        }

        #endregion

        #region Events

        /// <summary>
        /// Async void event handler; CheckInternetConnectivityAsync decides whether to push or
        /// close the offline page.
        /// </summary>
        private static async void ConnectivityChangedAsync(object sender, ConnectivityChangedEventArgs connectivityChangedEventArgs)
        {
            await CheckInternetConnectivityAsync();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Compares network access with IsInternetErrorPageDisplayed. It pushes an offline page on
        /// loss and closes it on recovery; in any other state it does nothing.
        /// </summary>
        public static async Task CheckInternetConnectivityAsync()
        {
            if(Connectivity.NetworkAccess != NetworkAccess.Internet && !IsInternetErrorPageDisplayed)
            {
                // Pushed onto the main container so the user can return to the previous page once
                // it is popped.
                await MainPagesContainerPage.PushAsync(new NoInternetConnectionPage(), true);
            }
            // Close page
            else if(Connectivity.NetworkAccess == NetworkAccess.Internet && IsInternetErrorPageDisplayed)
            {
                if(Current.MainPage is NoInternetConnectionPage)
                {
                    // Must be cleared before SendStart, because OnStart returns immediately while
                    // the flag is true.
                    IsInternetErrorPageDisplayed = false;
                    Current.MainPage = new LoadingPage();
                    // The offline page was the root (startup never completed), so the whole
                    // OnStart sequence runs again behind a LoadingPage.
                    Instance.SendStart();
                }
                else if(MainPagesContainerPage.MainNavigation != null && MainPagesContainerPage.MainNavigation.NavigationStack.Last() is NoInternetConnectionPage)
                    await MainPagesContainerPage.PopAsync();
            }
        }

        /// <summary>
        /// Handles reset-password links, connect links and slug links, in that order of checks.
        /// Each branch pushes its page at once and also records state for OnStart when the app is
        /// still starting.
        /// </summary>
        public async Task OpenAppLinkAsync(Uri uri)
        {
            try
            {
                // Mapper
                if(Mapper == null)
                    Mapper = await Mapping.MapperConfiguration.CreateMapperAsync();

                // Reset password link opened
                if(uri.AbsolutePath.Contains("PasswordRecovery",
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    // The Token and Guid query values are read by name. When a key is missing, its
                    // value is null.
                    var uriQuery = HttpUtility.ParseQueryString(uri.Query);

                    string resetPasswordToken = uriQuery["Token"];
                    string customerGuidString = uriQuery["Guid"];
                    // An empty or missing Guid becomes Guid.Empty; malformed text makes the Guid
                    // constructor throw, which ends in the generic toast.
                    var customerGuid = string.IsNullOrWhiteSpace(customerGuidString) ? Guid.Empty : new Guid(customerGuidString);

                    // Customer guid to email
                    var customer = await accountService.GetCustomerByGuidAsync(customerGuid);
                    // Email is null when no customer is found for the Guid.
                    string email = customer?.Email;

                    // If validation throws, no page is pushed and the catch handles the error.
                    await accountService.ValidateResetPasswordLinkDataAsync(resetPasswordToken, email, customerGuid);

                    await MainPagesContainerPage.PushAsync(new PasswordRecoveryResetPasswordPage(resetPasswordToken,
                        email, customerGuid), true);

                    // Kept so that OnStart can push the reset page if it runs while only HomePage
                    // is on the stack.
                    ResetPasswordToken = resetPasswordToken;
                    ResetPasswordEmail = email;
                    ResetPasswordCustomerGuid = customerGuid;

                    return;
                }

                // The first path match ignores case; the second uses current-culture comparison,
                // which is case-sensitive.
                if(uri.AbsolutePath.Contains("telderio-connect",
                       StringComparison.InvariantCultureIgnoreCase) ||
                   uri.AbsolutePath.Contains("customer/subscription/connect", StringComparison.CurrentCulture))
                {
                    await MainPagesContainerPage.PushAsync(
                        new ConnectPage(await SecureStorage.GetAsync(Defaults.TokenKey)), true);

                    // Lets OnStart open the connect page again when startup has not yet pushed
                    // anything over HomePage.
                    IsOpenConnectPage = true;
                    return;
                }

                // Get info about the entity by the url
                string slug = uri.AbsolutePath.Trim('/');

                // Stored even when no record is found. When the main container is not showing, the
                // record stays for OnStart to route.
                UrlRecord = await commonService.GetUrlRecordBySlugAsync(slug);

                if(!(MainPage is MainPagesContainerPage))
                    return;

                // A null record or any other entity name pushes nothing, and the record is still
                // cleared below.
                switch(UrlRecord?.EntityName)
                {
                    case "Product":
                        await MainPagesContainerPage.PushAsync(new ProductDetailsPage(UrlRecord.EntityId), true);
                        break;

                    case "Category":
                        MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;
                        await MainPagesContainerPage.PushAsync(new ProductsPage(UrlRecord.EntityId, 0, null, string.Empty, false), true);
                        break;

                    case "Manufacturer":
                        MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;
                        await MainPagesContainerPage.PushAsync(
                            new ProductsPage(0, UrlRecord.EntityId, null, string.Empty, false), true);
                        break;
                }

                // Routed here, so no later start routes it again.
                UrlRecord = null;
            }
            catch(Exception ex)
            {
                switch(ex)
                {
                    case CustomException customException:
                        // For reset-password links, the message is also kept so that OnStart can
                        // show it again on a fresh start.
                        if(uri.AbsolutePath.Contains("PasswordRecovery",
                               StringComparison.InvariantCultureIgnoreCase))
                            ResetPasswordErrorMessage = customException.Message;
                        toastNotificationService.LongAlert(customException.Message);
                        break;
                    default:
                        toastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                        break;
                }
            }
        }

        #endregion
    }
}
