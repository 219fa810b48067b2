/*
 * Code-behind for the shopping cart page. The constructor builds the XAML, then fits the
 * navigation bar and page grid below the status bar and sizes the free-shipping image from screen
 * width. Changing any wired checkbox asks the view model to recompute prices.
 */
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        public ShoppingCartPage()
        {
            InitializeComponent();

            // Runs after InitializeComponent, because it uses the named elements NavigationBar and
            // PageGrid that the XAML creates.
            ResolveStatusBarHeight();

            // Scales with screen width, for example (360 - 64) / 5.3 ≈ 55.8.
            FreeShippingImage.HeightRequest = (Device.Info.ScaledScreenSize.Width - 64) / 5.3;
        }

        #region overriden functions

        protected override void ResolveStatusBarHeight()
        {
            #region NavBar

            NavigationBar.Padding = new Thickness(0, App.StatusBarHeight, 0, 0);

            #endregion

            // The first row adds the status bar height to 50, matching the navigation bar's top
            // padding, so the bar keeps 50 units of usable height.
            PageGrid.RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition { Height = 50 + App.StatusBarHeight },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            };
        }

        private async void CheckBoxCheckedChangedAsync(object sender, CheckedChangedEventArgs e)
        {
            // Runs on both checking and unchecking.
            await ((ShoppingCartPageViewModel)BindingContext).UpdatePriceAsync(true);
        }

        #endregion
    }
}
