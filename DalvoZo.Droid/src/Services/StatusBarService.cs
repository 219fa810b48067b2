namespace DalvoZo.Droid.Services;
public sealed class StatusBarService : IStatusBarService
{
    #region Public Methods

    public void HideStatusBar(Page? page = null)
    {
        var activity = Platform.CurrentActivity;

        if (activity.Window is null)
        {
            return;
        }

        WindowInsetsControllerCompat controller =
        WindowCompat.GetInsetsController(activity.Window, activity.Window.DecorView);

        controller.Hide(WindowInsetsCompat.Type.SystemBars());
    }

    public void ShowStatusBar()
    {
        var activity = Platform.CurrentActivity;

        if (activity.Window is null)
        {
            return;
        }

        WindowInsetsControllerCompat? controller =
            WindowCompat.GetInsetsController(activity.Window, activity.Window.DecorView);

        controller.Show(WindowInsetsCompat.Type.SystemBars());
    }

    public void MakeTransparentStatusBar(Page? page = null)
    {
        var activity = Platform.CurrentActivity;

        activity.Window?.ClearFlags(
            WindowManagerFlags.Fullscreen);

        activity.Window?.AddFlags(
            WindowManagerFlags.DrawsSystemBarBackgrounds);

        activity.Window?.SetStatusBarColor(Android.Graphics.Color.Transparent);
    }

    /// <summary>
    /// Set the appearance of the status bar (StatusBarStyle.LightContent => light status bar appearance - any other value => dark status bar appearance)
    /// </summary>
    /// <param name="statusBarStyle">The appearance of the status bar</param>
    public void SetStatusBarTheme(StatusBarStyle statusBarStyle)
    {
        var window = MainActivity.Instance.Window;

        if (window is null)
        {
            return;
        }

        WindowInsetsControllerCompat bar = WindowCompat.GetInsetsController(window, window.DecorView);
        bar.AppearanceLightStatusBars = statusBarStyle == StatusBarStyle.LightContent;
    }

    /// <summary>
    /// Returns the appearance of the status bar (light status bar appearance = StatusBarStyle.LightContent - dark status bar appearance = StatusBarStyle.DarkContent)
    /// </summary>
    /// <returns>The appearance of the status bar</returns>
    public StatusBarStyle GetStatusBarTheme()
    {
        var window = MainActivity.Instance.Window;

        if (window is null)
        {
            return StatusBarStyle.Default;
        }

        WindowInsetsControllerCompat? bar = WindowCompat.GetInsetsController(window, window.DecorView);

        if (!bar.AppearanceLightStatusBars)
        {
            return StatusBarStyle.DarkContent;
        }

        return StatusBarStyle.LightContent;
    }

    #endregion Public Methods
}
