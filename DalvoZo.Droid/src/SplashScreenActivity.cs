/*
 * Launcher activity that copies the launching intent's extras into a new MainActivity intent,
 * starts it and finishes. NoHistory keeps it off the back stack, and the empty back handler
 * ignores the back key.
 */
namespace DalvoZo.Droid;

[Activity(
    Icon = "@mipmap/icon",
    MainLauncher = true,
    NoHistory = true,
    RoundIcon = "@mipmap/icon_round",
    Theme = "@style/Theme.Splash")]
public sealed class SplashScreenActivity : Activity
{
    #region OnCreate

    protected override void OnCreate(Bundle bundle)
    {
        base.OnCreate(bundle);

        Intent mainActivityIntent = new(Application.Context, typeof(MainActivity));

        if (Intent != null)
        {
            mainActivityIntent.PutExtras(Intent);
        }

        StartActivity(mainActivityIntent);

        Finish();
    }

    #endregion OnCreate

    [Obsolete]
    public override void OnBackPressed()
    {
        //Override BackPressed method to block Back key
    }
}
