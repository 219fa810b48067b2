/*
 * Builds, in code, the visual for one shopping cart item: each item model becomes a vertical stack
 * with picture, name, optional old price, subtotal, attribute and warning lists, quantity controls
 * and a remove button. Value bindings resolve against the item itself. The three command bindings
 * instead reach up to the nearest ancestor whose binding context is a ShoppingCartPageViewModel,
 * and they pass the item as their parameter. Item flags drive visibility, and the gift flag is
 * inverted to hide quantity and remove controls.
 */
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        private static DataTemplate CreateCartItemTemplate()
        {
            // The factory lambda runs for each item view the list creates, so the converter, the
            // relative source and every element below are built anew for each item.
            return new DataTemplate(() =>
            {
                var invertedBoolConverter = new InvertedBoolConverter();
                // Inside the template the binding context is the item, so a plain command path
                // would be looked up on the item. This source walks up the tree to the first
                // element whose binding context is the page view model.
                var viewModelSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShoppingCartPageViewModel));

                var root = new StackLayout();
                var tapGesture = new TapGestureRecognizer();
                // The "." path binds the whole item model as the parameter, not one of its
                // properties.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                root.GestureRecognizers.Add(tapGesture);
                // The whole item view is hidden when VisibleIndividually is false.
                root.SetBinding(VisualElement.IsVisibleProperty, nameof(ShoppingCartItemModel.VisibleIndividually));

                var picture = new Image();
                picture.SetBinding(Image.SourceProperty, "Picture.ImageUrl");
                root.Children.Add(picture);

                var productName = new Label();
                productName.SetBinding(Label.TextProperty, nameof(ShoppingCartItemModel.ProductName));
                root.Children.Add(productName);

                var oldPrice = new StackLayout { Orientation = StackOrientation.Horizontal };
                // The converter turns OldPriceValue into a flag, so the old price row is hidden
                // when it has no value.
                oldPrice.SetBinding(VisualElement.IsVisibleProperty, nameof(ShoppingCartItemModel.OldPriceValue), converter: new IsNotNullOrEmptyConverter());
                var oldPriceInteger = new Label();
                // Each price is shown as two labels, one bound to its integer part and one to its
                // decimal part.
                oldPriceInteger.SetBinding(Label.TextProperty, "OldPriceValue.IntegerPart");
                oldPrice.Children.Add(oldPriceInteger);
                var oldPriceDecimal = new Label();
                oldPriceDecimal.SetBinding(Label.TextProperty, "OldPriceValue.DecimalPart");
                oldPrice.Children.Add(oldPriceDecimal);
                root.Children.Add(oldPrice);

                var subtotal = new StackLayout { Orientation = StackOrientation.Horizontal };
                var subtotalInteger = new Label();
                subtotalInteger.SetBinding(Label.TextProperty, "SubtotalValue.IntegerPart");
                subtotal.Children.Add(subtotalInteger);
                var subtotalDecimal = new Label();
                subtotalDecimal.SetBinding(Label.TextProperty, "SubtotalValue.DecimalPart");
                subtotal.Children.Add(subtotalDecimal);
                root.Children.Add(subtotal);

                var attributes = new CollectionView();
                attributes.SetBinding(VisualElement.IsVisibleProperty, nameof(ShoppingCartItemModel.HasAttributes));
                // The nested list's height comes from a value on the item model.
                attributes.SetBinding(VisualElement.HeightRequestProperty, nameof(ShoppingCartItemModel.AttributesCollectionHeight));
                attributes.SetBinding(ItemsView.ItemsSourceProperty, nameof(ShoppingCartItemModel.Attributes));
                root.Children.Add(attributes);

                var warnings = new CollectionView();
                warnings.SetBinding(VisualElement.IsVisibleProperty, nameof(ShoppingCartItemModel.HasWarnings));
                warnings.SetBinding(VisualElement.HeightRequestProperty, nameof(ShoppingCartItemModel.WarningsCollectionHeight), BindingMode.OneWay);
                warnings.SetBinding(ItemsView.ItemsSourceProperty, nameof(ShoppingCartItemModel.WarningList));
                root.Children.Add(warnings);

                var quantityLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                // Gift products get no quantity row, because the converter flips IsGiftProduct.
                quantityLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(ShoppingCartItemModel.IsGiftProduct), converter: invertedBoolConverter);

                var decreaseButton = new Button { Text = "-" };
                decreaseButton.SetBinding(Button.CommandParameterProperty, ".");
                // The command lives on the page view model, and its parameter is the item. One
                // command therefore serves every row and still knows which item to change.
                decreaseButton.SetBinding(Button.CommandProperty, new Binding(nameof(ShoppingCartPageViewModel.DecreseQuantityCommand), source: viewModelSource));
                quantityLayout.Children.Add(decreaseButton);

                var increaseButton = new Button { Text = "+" };
                increaseButton.SetBinding(Button.CommandParameterProperty, ".");
                increaseButton.SetBinding(Button.CommandProperty, new Binding(nameof(ShoppingCartPageViewModel.IncreseQuantityCommand), source: viewModelSource));
                increaseButton.SetBinding(VisualElement.IsVisibleProperty, nameof(ShoppingCartItemModel.IsGiftProduct), converter: invertedBoolConverter);
                quantityLayout.Children.Add(increaseButton);

                var quantity = new Label();
                // Quantity is shown as bound and is not edited here; it changes only through the
                // two commands above.
                quantity.SetBinding(Label.TextProperty, nameof(ShoppingCartItemModel.Quantity));
                quantityLayout.Children.Add(quantity);
                root.Children.Add(quantityLayout);

                var removeButton = new Button();
                removeButton.SetBinding(Button.CommandParameterProperty, ".");
                removeButton.SetBinding(Button.CommandProperty, new Binding(nameof(ShoppingCartPageViewModel.RemoveProductCommand), source: viewModelSource));
                // The remove button is hidden for gift products in the same way as the quantity
                // row.
                removeButton.SetBinding(VisualElement.IsVisibleProperty, nameof(ShoppingCartItemModel.IsGiftProduct), converter: invertedBoolConverter);
                root.Children.Add(removeButton);

                return root;
            });
        }
    }
}
