/*
 * Builds the return-order list's per-item view in code as a DataTemplate. Each item becomes a
 * framed card with the product name, HTML attribute text, unit price and a quantity dropdown.
 * Every control binds to the row item's own properties except the tap command, which is taken from
 * the page's ReturnOrderPageViewModel so that one command serves all rows. Styles, colors and the
 * converter are looked up through FindStaticResource, which checks page resources before
 * application resources.
 */
using DalvoZo.Core.Controls;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ReturnOrderPage : BaseContentPage<ReturnOrderPageViewModel>
    {
        private DataTemplate CreateOrderItemTemplate()
        {
            // Passing the method group makes the template call LoadOrderItemTemplate for each item
            // it realizes, so every row gets its own control tree instead of sharing instances.
            return new DataTemplate(LoadOrderItemTemplate);
        }

        private object LoadOrderItemTemplate()
        {
            var itemFrame = new Frame
            {
                Style = (Style)FindStaticResource("ItemContainerFrameStyle")
            };

            var itemLayout = new StackLayout
            {
                Spacing = 10d
            };

            var productContainerFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                Style = (Style)FindStaticResource("ContainerFrameStyle")
            };

            var productFrame = new Frame();
            // The card's binding context is the row item, so the command is resolved from the
            // nearest ancestor whose binding context is a ReturnOrderPageViewModel. The
            // Binding(".") on the next line then passes the whole item as the parameter.
            productFrame.SetBinding(TouchEffect.CommandProperty, new Binding(
                "ProductCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ReturnOrderPageViewModel))));
            productFrame.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
            productFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
            // A dynamic resource keeps the touch animation color following later changes to
            // TransparentBlackColor, unlike the one-time static lookups.
            productFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
            productFrame.BackgroundColor = Color.Transparent;
            productFrame.Padding = new Thickness(16d, 6d);
            productFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");

            var productNameLabel = new Label
            {
                FontSize = 15d,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindStaticResource("SemiBoldLabelStyle")
            };
            productNameLabel.SetBinding(Label.TextProperty, new Binding("ProductName"));

            productFrame.Content = productNameLabel;
            productContainerFrame.Content = productFrame;
            itemLayout.Children.Add(productContainerFrame);

            var attributesFrame = new Frame();
            attributesFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray14");
            attributesFrame.SetDynamicResource(Frame.BorderColorProperty, "Gray14");
            // Visibility and the label text both come from AttributeInfo, so the converter's
            // result on that same value decides whether the frame is shown.
            attributesFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                "AttributeInfo",
                converter: (IValueConverter)FindStaticResource("IsNotNullOrEmptyConverter")));
            attributesFrame.Padding = new Thickness(16d, 6d);
            attributesFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");

            // TextType.Html makes AttributeInfo render as HTML markup rather than as literal text.
            var attributesLabel = new Label
            {
                FontSize = 13d,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindStaticResource("MediumLabelStyle"),
                TextType = TextType.Html
            };
            attributesLabel.SetBinding(Label.TextProperty, new Binding("AttributeInfo"));
            attributesLabel.SetDynamicResource(Label.TextColorProperty, "Gray7");

            attributesFrame.Content = attributesLabel;
            itemLayout.Children.Add(attributesFrame);

            var priceGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 16d
            };

            var unitPriceLabel = new Label
            {
                FontSize = 15d,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)FindStaticResource("SemiBoldLabelStyle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            unitPriceLabel.SetBinding(Label.TextProperty, new Binding("UnitPrice"));
            priceGrid.Children.Add(unitPriceLabel);

            // The cast to Color needs Gray14 to be present as a resource, because a null lookup
            // result cannot be unboxed to a struct and throws. The inner padding is 10 on iOS and
            // 0 on every other platform.
            var quantityFrame = new Frame
            {
                BorderColor = (Color)FindStaticResource("Gray14"),
                CornerRadius = 10f,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Start,
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(10d) : new Thickness(0d)
            };
            // The grid has two equal star columns. The dropdown goes in column 1, while the price
            // stays in the default column 0, where EndAndExpand pushes it toward the gap between
            // the columns.
            Grid.SetColumn(quantityFrame, 1);

            var quantityDropdown = new Dropdown();
            quantityDropdown.SetValue(Dropdown.CustomWidthAdditionProperty, 60);
            quantityDropdown.SetBinding(Dropdown.ItemsSourceProperty, new Binding("AvailableQuantities"));
            quantityDropdown.SetValue(Label.PaddingProperty, new Thickness(0d));
            // The two-way binding writes the picked position in AvailableQuantities back to
            // QuantityToReturn. For example, choosing the first entry writes 0.
            quantityDropdown.SetBinding(Dropdown.SelectedIndexProperty, new Binding("QuantityToReturn", BindingMode.TwoWay));

            quantityFrame.Content = quantityDropdown;
            priceGrid.Children.Add(quantityFrame);
            itemLayout.Children.Add(priceGrid);

            itemFrame.Content = itemLayout;
            return itemFrame;
        }

        /// <summary>
        /// Page-level resources win over application resources on a duplicate key. If neither
        /// dictionary holds the key, the method returns null, and callers cast that result
        /// directly.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
