/*
 * Sets up a Xamarin.Forms service form page tied to its view model, then shifts its navigation bar
 * and top grid row down by the status bar height so the content starts below the status bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ServiceFormPage:
        BaseContentPage<DalvoZo.Core.ViewModels.SideMenu.ServiceFormPageViewModel>
    {
        public ServiceFormPage()
        {
            InitializeComponent();

            // This must run after InitializeComponent, because NavigationBar and PageGrid are only
            // set once the XAML has loaded.
            this.ResolveStatusBarHeight();
        }

        protected override void ResolveStatusBarHeight()
        {
            NavigationBar.Padding =
                new Thickness(0, App.StatusBarHeight, 0, 0);
            // A status bar of 24 makes the top row 74, so the bar's 24 of top padding still leaves
            // 50 for its content. The middle row fills the remaining space, and the last row sizes
            // to its content.
            PageGrid.RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition { Height = 50 + App.StatusBarHeight },
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            };
        }
    }
}
