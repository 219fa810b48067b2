/*
 * Loads the cart page from its compiled XAML, then sets a shared bottom padding value on the
 * page's root layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.CommunityToolkit.ObjectModel;
using DalvoZo.Core.Models.Gifts;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        public ShoppingCartPage()
        {
            // This must run first because Content stays null until the XAML loads; the cast below
            // also throws if the root isn't a Layout.
            InitializeComponent();

            ((Layout)this.Content).Padding = Helpers.PageHeightHelper.BottomPaddingList;
        }
    }
}
