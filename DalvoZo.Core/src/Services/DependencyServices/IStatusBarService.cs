/*
 * Controls the status bar: hides or shows it, makes it transparent (optionally for a given page),
 * and gets or sets its style.
 */
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace DalvoZo.Core.Services.DependencyServices
{
    public interface IStatusBarService
    {
        void HideStatusBar(Page page = null);
        void ShowStatusBar();
        void MakeTransparentStatusBar(Page page = null);
        void SetStatusBarTheme(StatusBarStyle statusBarStyle);
        StatusBarStyle GetStatusBarTheme();
    }
}
