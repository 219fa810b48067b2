/*
 * Builds in code the data template for one order line. It is a vertical stack of labels for
 * product id, name, SKU, attributes and quantity, followed by the unit price and the subtotal,
 * each split into integer and decimal labels side by side. Every binding path is relative to the
 * OrderItemModel the template is applied to.
 */
using DalvoZo.Core.Models.Orders;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Orders
{
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {
        private static DataTemplate CreateOrderItemTemplate()
        {
            // The factory runs for each item the template realises, so every row gets its own
            // controls.
            return new DataTemplate(() =>
            {
                var productIdLabel = new Label();
                productIdLabel.SetBinding(Label.TextProperty, nameof(OrderItemModel.ProductId));

                var productNameLabel = new Label();
                productNameLabel.SetBinding(Label.TextProperty, nameof(OrderItemModel.ProductName));

                var skuLabel = new Label();
                skuLabel.SetBinding(Label.TextProperty, nameof(OrderItemModel.Sku));

                var attributeInfoLabel = new Label();
                // Text binds to the whole binding context, and the context is rebound to
                // AttributeInfo, so the label shows that value. Bindings are re-evaluated when the
                // context changes, so the order of the two calls does not matter. The quantity
                // label works the same way.
                attributeInfoLabel.SetBinding(Label.TextProperty, ".");
                attributeInfoLabel.SetBinding(BindableObject.BindingContextProperty, nameof(OrderItemModel.AttributeInfo));

                var quantityLabel = new Label();
                quantityLabel.SetBinding(Label.TextProperty, ".");
                quantityLabel.SetBinding(BindableObject.BindingContextProperty, nameof(OrderItemModel.Quantity));

                var unitPriceIntegerLabel = new Label();
                // These paths reach into the item's UnitPriceValue, showing IntegerPart and
                // DecimalPart in two adjacent labels.
                unitPriceIntegerLabel.SetBinding(Label.TextProperty, "UnitPriceValue.IntegerPart");

                var unitPriceDecimalLabel = new Label();
                unitPriceDecimalLabel.SetBinding(Label.TextProperty, "UnitPriceValue.DecimalPart");

                var subTotalView = new StackLayout { Orientation = StackOrientation.Horizontal };
                // These stacks take SubTotalValue as their context but have no children. The
                // subtotal digits further down bind through SubTotalValue from the item instead.
                subTotalView.SetBinding(BindableObject.BindingContextProperty, nameof(OrderItemModel.SubTotalValue));

                var subTotalLabel = new Label();
                // Shows the item's SubTotal itself, separately from the split SubTotalValue
                // digits.
                subTotalLabel.SetBinding(Label.TextProperty, nameof(OrderItemModel.SubTotal));

                var subTotalValueView = new StackLayout { Orientation = StackOrientation.Horizontal };
                subTotalValueView.SetBinding(BindableObject.BindingContextProperty, nameof(OrderItemModel.SubTotalValue));

                var subTotalIntegerLabel = new Label();
                subTotalIntegerLabel.SetBinding(Label.TextProperty, "SubTotalValue.IntegerPart");

                var subTotalDecimalLabel = new Label();
                subTotalDecimalLabel.SetBinding(Label.TextProperty, "SubTotalValue.DecimalPart");

                return new StackLayout
                {
                    Children =
                    {
                        productIdLabel,
                        productNameLabel,
                        skuLabel,
                        attributeInfoLabel,
                        quantityLabel,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { unitPriceIntegerLabel, unitPriceDecimalLabel }
                        },
                        subTotalView,
                        subTotalLabel,
                        subTotalValueView,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { subTotalIntegerLabel, subTotalDecimalLabel }
                        }
                    }
                };
            });
        }
    }
}
