/*
 * Builds in code the data template for one attribute value row: a rounded frame holding an
 * optional color square, the value's name, and a right-aligned block with a signed price
 * adjustment and either a check box or a radio button. Most bindings read the row item itself, but
 * the currency text and its position come from the nearest ancestor whose binding context is a
 * ProductAttributesPopupPageViewModel. Styles and converters are fetched through
 * GetStaticResource, so they must exist in the page or application resources when a row is
 * created. Both selection controls report changes to OnCheckedChanged.
 */
using DalvoZo.Core.ViewModels.Products;
using System;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        /// <summary>
        /// Looks in the page's own resources first, then falls back to the application dictionary,
        /// whose indexer throws KeyNotFoundException when neither holds the key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        private DataTemplate CreateAttributeValueTemplate()
        {
            // The factory runs once per created item, so each row gets fresh controls and
            // bindings, and resources are resolved then, not when this method is called.
            return new DataTemplate(() =>
            {
                // Walks up the visual tree to the first ancestor whose BindingContext has this
                // type, letting rows show settings held by the popup rather than by the item; with
                // no such ancestor those bindings stay unresolved.
                var popupViewModelSource = new RelativeBindingSource(
                    RelativeBindingSourceMode.FindAncestorBindingContext,
                    typeof(ProductAttributesPopupPageViewModel));

                var colorSquare = new Frame
                {
                    CornerRadius = 12,
                    HeightRequest = 24,
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)GetStaticResource("ContainerFrameStyle"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 24
                };
                colorSquare.SetBinding(VisualElement.BackgroundColorProperty, "ColorSquaresRgb");
                colorSquare.SetBinding(Frame.BorderColorProperty, "BorderColor");
                // The square is hidden when ColorSquaresRgb is null or empty, so values without a
                // color show only their name.
                colorSquare.SetBinding(VisualElement.IsVisibleProperty, new Binding("ColorSquaresRgb",
                    converter: (IValueConverter)GetStaticResource("IsNotNullOrEmptyConverter")));

                var nameLabel = new Label
                {
                    Style = (Style)GetStaticResource("BaseLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var plusLabel = new Label
                {
                    FontSize = 14,
                    Style = (Style)GetStaticResource("BaseLabelStyle"),
                    Text = "+"
                };
                // The sign is drawn separately: "+" when DecimalValue is greater than the
                // ZeroDecimalValue resource and "-" when it is smaller, so 2.50 shows "+", -1.00
                // shows "-" and a value equal to zero shows neither.
                plusLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PriceAdjustmentValue.DecimalValue",
                    converter: new CompareConverter
                    {
                        ComparisonOperator = CompareConverter.OperatorType.Greater,
                        ComparingValue = (IComparable)GetStaticResource("ZeroDecimalValue"),
                        TrueObject = "True",
                        FalseObject = "False"
                    }));

                var minusLabel = new Label
                {
                    FontSize = 14,
                    Style = (Style)GetStaticResource("BaseLabelStyle"),
                    Text = "-"
                };
                minusLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PriceAdjustmentValue.DecimalValue",
                    converter: new CompareConverter
                    {
                        ComparisonOperator = CompareConverter.OperatorType.Smaller,
                        ComparingValue = (IComparable)GetStaticResource("ZeroDecimalValue"),
                        TrueObject = "True",
                        FalseObject = "False"
                    }));

                var currencyBeforeLabel = new Label
                {
                    FontSize = 14,
                    Style = (Style)GetStaticResource("BaseLabelStyle")
                };
                // The before-label uses CurrencyPositionToInvertedBoolConverter and the
                // after-label CurrencyPositionToBoolConverter on the same CurrencyPosition, so
                // which one appears depends on those two converters.
                currencyBeforeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition",
                    converter: (IValueConverter)GetStaticResource("CurrencyPositionToInvertedBoolConverter"),
                    source: popupViewModelSource));
                currencyBeforeLabel.SetBinding(Label.TextProperty, new Binding("Currency", source: popupViewModelSource));

                var integerPartLabel = new Label
                {
                    FontSize = 14,
                    Style = (Style)GetStaticResource("BaseLabelStyle")
                };
                integerPartLabel.SetBinding(Label.TextProperty, "PriceAdjustmentValue.IntegerPart");

                // The smaller font and the 2-unit top margin set the decimals apart from the
                // 14-point integer part beside them.
                var decimalPartLabel = new Label
                {
                    FontSize = 7,
                    Margin = new Thickness(2, 2, 2, 0),
                    Style = (Style)GetStaticResource("BaseLabelStyle")
                };
                decimalPartLabel.SetBinding(Label.TextProperty, "PriceAdjustmentValue.DecimalPart");

                var currencyAfterLabel = new Label
                {
                    FontSize = 14,
                    Style = (Style)GetStaticResource("BaseLabelStyle")
                };
                currencyAfterLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition",
                    converter: (IValueConverter)GetStaticResource("CurrencyPositionToBoolConverter"),
                    source: popupViewModelSource));
                currencyAfterLabel.SetBinding(Label.TextProperty, new Binding("Currency", source: popupViewModelSource));

                var priceLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                // Hides the whole price block, sign and currency included, when the item has no
                // PriceAdjustmentValue.
                priceLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("PriceAdjustmentValue",
                    converter: (IValueConverter)GetStaticResource("IsNotNullOrEmptyConverter")));
                // Child order is the display order: sign, currency before, integer part, decimals,
                // currency after.
                priceLayout.Children.Add(plusLabel);
                priceLayout.Children.Add(minusLabel);
                priceLayout.Children.Add(currencyBeforeLabel);
                priceLayout.Children.Add(integerPartLabel);
                priceLayout.Children.Add(decimalPartLabel);
                priceLayout.Children.Add(currencyAfterLabel);

                var checkBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(1, 0, -13, 0) : new Thickness(0)
                };
                checkBox.CheckedChanged += OnCheckedChanged;
                checkBox.SetDynamicResource(CheckBox.ColorProperty, "DarkBackgroundColor");
                // OneWay means IsChecked follows CustomerEntersQty but a user's tap is not written
                // back; the change reaches the page only through OnCheckedChanged.
                checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("CustomerEntersQty", BindingMode.OneWay));
                // HasCheckBox decides which selector shows: true shows this check box, false shows
                // the radio button through the inverted converter below.
                checkBox.SetBinding(VisualElement.IsVisibleProperty, "HasCheckBox");

                var radioButton = new RadioButton
                {
                    GroupName = "ProductRadioButtonAttributes",
                    VerticalOptions = LayoutOptions.Center,
                    Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, -4, 0) : new Thickness(0)
                };
                radioButton.CheckedChanged += OnCheckedChanged;
                radioButton.SetBinding(RadioButton.IsCheckedProperty, new Binding("CustomerEntersQty", BindingMode.OneWay));
                radioButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasCheckBox",
                    converter: (IValueConverter)GetStaticResource("InvertedBoolConverter")));

                // EndAndExpand takes the row's leftover width and pushes the price and selector to
                // the right edge.
                var selectionLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                selectionLayout.Children.Add(priceLayout);
                selectionLayout.Children.Add(checkBox);
                selectionLayout.Children.Add(radioButton);

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    Style = (Style)GetStaticResource("ListStackLayoutStyle")
                };
                rowLayout.Children.Add(colorSquare);
                rowLayout.Children.Add(nameLabel);
                rowLayout.Children.Add(selectionLayout);

                // With HeightRequest 32 and 2 units of top and bottom padding, the row content
                // gets 28 units, enough for the 24-unit color square.
                return new Frame
                {
                    CornerRadius = 18,
                    HeightRequest = 32,
                    Margin = new Thickness(0, 2, 0, 4),
                    Padding = new Thickness(16, 2, 10, 2),
                    Style = (Style)GetStaticResource("ContainerFrameStyle"),
                    Content = rowLayout
                };
            });
        }
    }
}
