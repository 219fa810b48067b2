/*
 * Finishes every activity in the task, waits one second, then kills the app's own process.
 */
namespace DalvoZo.Droid.Services;

public sealed class CloseApplicationService : ICloseApplicationService
{
    public void CloseApplication()
    {
        MainActivity.Instance.FinishAffinity();

        Java.Lang.Thread.Sleep(1000);

        Process.KillProcess(Process.MyPid());
    }
}
