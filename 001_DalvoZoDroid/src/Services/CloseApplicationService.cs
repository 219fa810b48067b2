namespace DalvoZo.Droid.Services;

public sealed class CloseApplicationService : ICloseApplicationService
{
    public void CloseApplication()
    {
        var currentActivity = MainActivity.Instance;

        currentActivity.FinishAffinity();

        Java.Lang.Thread.Sleep(1000);

        Process.KillProcess(Process.MyPid());
    }
}
