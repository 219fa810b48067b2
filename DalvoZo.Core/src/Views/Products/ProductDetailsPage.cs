/*
 * Builds in code a vertical section of the product details page that binds to the page's view
 * model: compare thumbnails, compare count and command, product name, old and current prices, an
 * add-to-cart command, a pre-order flag and a product command. CreateDetailsSection puts the parts
 * together and calls CreatePrice for both prices. CreatePrice calls CreateCurrencyLabel twice so
 * the currency can sit on either side of the digits. All binding paths resolve against the
 * inherited BindingContext.
 */
using DalvoZo.Core.Common.FluentApi;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.Cart;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Resources.Strings;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    /// <summary>
    /// <see cref="BaseContentPage{TViewModel}"/>
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
    }

    /// <summary>
    /// Layout and bindings of the compare, price and cart section
    /// </summary>
    public partial class ProductDetailsPage
    {
        #region private methods

        /// <summary>
        /// Builds the compare, price and cart section bound to the view model
        /// </summary>
        private View CreateDetailsSection()
        {
            var compareImages = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Through BindableLayout, each URL in the bound collection becomes one child of this
            // horizontal row.
            compareImages.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ProductDetailsPageViewModel.CompareProductsImagesUrls));

            var compareCountLabel = new Label();
            compareCountLabel.SetBinding(Label.TextProperty, nameof(ProductDetailsPageViewModel.NumberOfCompareProducts));

            var compareButton = new Button();
            compareButton.SetBinding(Button.CommandProperty, nameof(ProductDetailsPageViewModel.CompareCommand));

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, "ProductDetailsModel.Name");

            var oldPrice = CreatePrice("ProductDetailsModel.ProductPrice.OldPriceValue");
            // The whole old-price group is hidden while OldPrice is null, so a product without an
            // old price shows only the current price. The trigger checks OldPrice, but the digits
            // come from OldPriceValue. The trigger targets StackLayout because CreatePrice returns
            // one.
            oldPrice.Triggers.Add(new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("ProductDetailsModel.ProductPrice.OldPrice"),
                Value = null,
                Setters = { new Setter { Property = IsVisibleProperty, Value = false } }
            });

            var price = CreatePrice("ProductDetailsModel.ProductPrice.PriceValue");

            var addToCartButton = new Button();
            addToCartButton.SetBinding(Button.CommandProperty, nameof(ProductDetailsPageViewModel.AddToCartCommand));
            // The path "." passes the button's own binding context as the command parameter, not a
            // single property of it.
            addToCartButton.SetBinding(Button.CommandParameterProperty, ".");

            var preOrderLabel = new Label();
            // The label is visible only while AvailableForPreOrder is true.
            preOrderLabel.SetBinding(IsVisibleProperty, "ProductDetailsModel.AddToCart.AvailableForPreOrder");

            var productButton = new Button();
            productButton.SetBinding(Button.CommandProperty, nameof(ProductDetailsPageViewModel.ProductCommand));
            // The parameter comes from ReviewNotification, not ProductDetailsModel. If
            // ReviewNotification is null, the path cannot resolve and the parameter falls back to
            // null.
            productButton.SetBinding(Button.CommandParameterProperty, "ReviewNotification.ProductId");

            // The order of Children sets the top-to-bottom order in this vertical layout.
            return new StackLayout
            {
                Children =
                {
                    compareImages,
                    compareCountLabel,
                    compareButton,
                    nameLabel,
                    oldPrice,
                    price,
                    addToCartButton,
                    preOrderLabel,
                    productButton
                }
            };
        }

        /// <summary>
        /// Builds a price made of currency, integer part and decimal part
        /// </summary>
        private static StackLayout CreatePrice(string pricePath)
        {
            var integerPart = new Label();
            // For example, "ProductDetailsModel.ProductPrice.PriceValue" becomes
            // "ProductDetailsModel.ProductPrice.PriceValue.IntegerPart".
            integerPart.SetBinding(Label.TextProperty, $"{pricePath}.IntegerPart");

            var decimalPart = new Label();
            decimalPart.SetBinding(Label.TextProperty, $"{pricePath}.DecimalPart");

            // Spacing 0 keeps the currency, integer part and decimal part touching, so they read
            // as one price.
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children =
                {
                    CreateCurrencyLabel(CurrencyPosition.Left),
                    integerPart,
                    decimalPart,
                    CreateCurrencyLabel(CurrencyPosition.Right)
                }
            };
        }

        /// <summary>
        /// Builds a currency label shown only for the given currency position
        /// </summary>
        private static Label CreateCurrencyLabel(CurrencyPosition position)
        {
            // The label starts hidden, and the trigger shows it only when the view model's
            // CurrencyPosition equals position. Of each price's two labels, one shows for Left and
            // the other for Right. Both paths are relative to the view model, not to pricePath.
            var currencyLabel = new Label { IsVisible = false };
            currencyLabel.SetBinding(Label.TextProperty, nameof(ProductDetailsPageViewModel.Currency));
            currencyLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding(nameof(ProductDetailsPageViewModel.CurrencyPosition)),
                Value = position,
                Setters = { new Setter { Property = IsVisibleProperty, Value = true } }
            });

            return currencyLabel;
        }

        #endregion
    }
}
