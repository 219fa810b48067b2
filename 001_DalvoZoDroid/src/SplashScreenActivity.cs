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

        Intent mainActivity = new(Application.Context, typeof(MainActivity));

        if (Intent != null)
        {
            mainActivity.PutExtras(Intent);
        }

        StartActivity(mainActivity);

        Finish();
    }

    #endregion OnCreate

    [Obsolete]
    public override void OnBackPressed()
    {
        //Override BackPressed method to block Back key
    }
}
