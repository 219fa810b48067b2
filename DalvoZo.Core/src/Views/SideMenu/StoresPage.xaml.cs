/*
 * Sizes the stores page's map and three store images from the scaled screen width, and lays out
 * the page grid so the navigation bar sits below the status bar.
 */
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class StoresPage : BaseContentPage<StoresPageViewModel>
    {
        public StoresPage()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because it sets NavigationBar and PageGrid, which
            // exist only once the XAML has loaded.
            this.ResolveStatusBarHeight();
            // On a screen 360 units wide, this gives a map height of 296.
            this.Map.HeightRequest = Device.Info.ScaledScreenSize.Width - 64;
            // Each image is this height divided by 1.8, so 296 becomes about 164.4.
            this.MagazinTimisoaraImage.HeightRequest = (Device.Info.ScaledScreenSize.Width - 64) / 1.8;
            this.MagazinBucurestiImage.HeightRequest = (Device.Info.ScaledScreenSize.Width - 64) / 1.8;
            this.MagazinClujNapocaImage.HeightRequest = (Device.Info.ScaledScreenSize.Width - 64) / 1.8;
        }

        protected override void ResolveStatusBarHeight()
        {
            this.NavigationBar.Padding = new Thickness(0, App.StatusBarHeight, 0, 0);
            // The first row is 50 plus the status bar height, so the navigation bar keeps 50 units
            // below its top padding.
            this.PageGrid.RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition{Height = 50 + App.StatusBarHeight},
                new RowDefinition{Height = GridLength.Star},
                new RowDefinition{Height = GridLength.Auto},
            };
        }
    }
}
