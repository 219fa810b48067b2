/*
 * Starts the Android app. OnCreate initializes Xamarin.Essentials and Forms, registers the
 * platform services with DependencyService, and fills CoreApp's static settings: the
 * start-notification flag, Play Services availability, the status bar height and the action of the
 * notification that launched the app. Only after that does it create CoreApp with LoadApplication.
 * The activity is single-top, so a notification tapped while it is on top comes in through
 * OnNewIntent rather than a new activity. In that case the main page is replaced with a
 * LoadingPage and a new start is sent, so the action is routed again. Instance holds the activity
 * from the last OnCreate.
 */
namespace DalvoZo.Droid;

[Activity(
    Label = "DalvoZo",
    Icon = "@mipmap/icon",
    RoundIcon = "@mipmap/icon_round",
    Theme = "@style/MainTheme",
    LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
[IntentFilter(
    new[] { Intent.ActionView },
    DataScheme = "https",
    DataHost = "shop.example")]
public sealed class MainActivity : FormsAppCompatActivity
{
    #region Properties

    // The null! initializer means this is null until the first OnCreate runs; code reading it
    // earlier gets null despite the non-nullable type.
    public static MainActivity Instance { get; private set; } = null!;

    #endregion Properties

    #region OnCreate

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        Instance = this;

        Xamarin.Essentials.Platform.Init(this, savedInstanceState);
        Forms.Init(this, savedInstanceState);

        // These are registered before LoadApplication creates CoreApp, so any lookup of these
        // interfaces from then on finds the Android implementations.
        DependencyService.Register<IToastNotificationService, Services.ToastNotificationService>();
        DependencyService.Register<IStatusBarService, Services.StatusBarService>();
        DependencyService.Register<INotificationService, Services.NotificationService>();
        DependencyService.Register<ICloseApplicationService, Services.CloseApplicationService>();
        DependencyService.Register<ILocalStorageService, Services.LocalStorageService>();
        DependencyService.Register<ITrackingInfoService, Services.TrackingInfoService>();

        CoreApp.NeedsStartNotification = true;
        CoreApp.IsGooglePlayServicesAvailable = true;
        CoreApp.StatusBarHeight = GetStatusBarHeight();
        // Intent here is the one that started the activity; without notification extras the action
        // is null.
        CoreApp.NotificationAction = GetNotificationAction(Intent?.Extras);

        ViewCompat.SetOnApplyWindowInsetsListener(Window!.DecorView, new Helpers.OnApplyWindowListener());
        NotificationHub.SetListener(new Helpers.AzureListener());

        LoadApplication(new CoreApp());
    }

    #endregion OnCreate

    #region OnNewIntent

    /// <summary>A notification tapped while the app is open: its action is routed by a new start, as from a cold start.</summary>
    protected override void OnNewIntent(Intent? intent)
    {
        base.OnNewIntent(intent);

        var notificationAction = GetNotificationAction(intent?.Extras);
        // An intent whose extras hold no parsable action leaves the running app and its current
        // page untouched.
        if (notificationAction is null)
        {
            return;
        }

        CoreApp.NotificationAction = notificationAction;
        CoreApp.Current.MainPage = new LoadingPage();
        CoreApp.Instance.SendStart();
    }

    #endregion OnNewIntent

    #region Private Methods

    private double GetStatusBarHeight()
    {
        int resourceId = Resources?.GetIdentifier("status_bar_height", "dimen", "android") ?? 0;

        // The system dimension is in pixels; dividing by the scaling factor gives
        // device-independent units. For example, 72 px at a factor of 3 gives 24. If the resource
        // is not found, the height is 0.
        return resourceId > 0 ? Resources!.GetDimensionPixelSize(resourceId) / Device.Info.ScalingFactor : 0;
    }

    /// <summary>
    /// The action of the push notification that opened the app, from the data AzureListener put in the extras
    /// (action, entity_type, entity_id, entity_name, target_url, as the API names them); null without one.
    /// </summary>
    private static Core.Models.SevenSpikes.ActionModel? GetNotificationAction(Bundle? extras)
    {
        // The action is required and matched case-insensitively. A missing or unknown name makes
        // TryParse return false, so no notification action is set.
        if (extras is null || !Enum.TryParse(extras.GetString("action"), true, out Core.Domain.Action action))
        {
            return null;
        }

        // Entity type and id are optional: when parsing fails, TryParse leaves them at their
        // defaults, the enum's zero value and 0.
        Enum.TryParse(extras.GetString("entity_type"), true, out Core.Domain.EntityType entityType);
        int.TryParse(extras.GetString("entity_id"), out int entityId);

        // EntityName is taken as it is and may be null; TargetUrl is trimmed when present.
        return new Core.Models.SevenSpikes.ActionModel
        {
            Action = action,
            EntityType = entityType,
            EntityId = entityId,
            EntityName = extras.GetString("entity_name"),
            TargetUrl = extras.GetString("target_url")?.Trim()
        };
    }

    #endregion Private Methods
}
