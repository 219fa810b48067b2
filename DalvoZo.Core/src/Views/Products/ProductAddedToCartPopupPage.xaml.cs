/*
 * Fills the popup's view model with the product, the cart type and three colors, then builds the
 * XAML layout. The view model comes from the base popup page.
 */
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.ViewModels.Products;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductAddedToCartPopupPage : BasePopupPage<ProductAddedToCartPopupPageViewModel>
    {
        #region Constructors

        public ProductAddedToCartPopupPage(Models.Products.ProductSimpleModel product,
            ShoppingCartType shoppingCartType, Color? mainColor = null, Color? secondColor = null,
            Color? fontColor = null)
        {
            // The base constructor runs first and must set BindingContext to this view model type,
            // or the cast throws.
            var bindingContext = (ProductAddedToCartPopupPageViewModel)BindingContext;
            bindingContext.ProductModel = product;
            bindingContext.ShoppingCartType = shoppingCartType;
            // True only for ShoppingCart; every other cart type gives false.
            bindingContext.IsAddToShoppingCart = shoppingCartType == ShoppingCartType.ShoppingCart;

            // Each null color falls back to an application resource, so the resource dictionary
            // must hold these keys.
            bindingContext.MainColor = mainColor ?? (Color)Application.Current.Resources["WhiteColor"];
            bindingContext.SecondColor = secondColor ?? (Color)Application.Current.Resources["PrimaryColor"];
            bindingContext.FontColor = fontColor ?? (Color)Application.Current.Resources["WhiteColor"];

            InitializeComponent();
        }

        #endregion
    }
}
