/*
 * Code-behind of the side menu page: after loading its XAML it pads the scroll view so content
 * starts below the status bar, and it shows the app's version and build numbers in a label.
 */
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class SideMenuPage : BaseContentPage<SideMenuPageViewModel>
    {
        public SideMenuPage()
        {
            InitializeComponent();

            ResolveStatusBarHeight();

            AppVersionLabel.Text = $"Creat de Larkspur Apps - Versiunea {AppInfo.VersionString} ({AppInfo.BuildString})";
        }

        protected override void ResolveStatusBarHeight()
        {
            PageScrollView.Padding = new Thickness(0, 6 + App.StatusBarHeight, 0, 10);
        }
    }
}
