/*
 * Builds in code the visual tree for one attribute-value row of the product attributes popup. The
 * row is a rounded frame holding a horizontal line with an optional colour swatch, the value's
 * name, a signed price adjustment with the currency symbol before or after it, and either a
 * checkbox or a radio button. Most bindings resolve against the row's own binding context.
 * Currency text and position come from the nearest ancestor ProductAttributesPopupPageViewModel.
 * Styles, converters and ZeroValue are read from the page's Resources by key, so those keys must
 * be present when the tree is built.
 */
using DalvoZo.Core.ViewModels.Products;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.Models.Products;
using Xamarin.CommunityToolkit.Converters;

namespace DalvoZo.Core.Views.Products
{
    public partial class ProductAttributesPopupPage : BasePopupPage<ProductAttributesPopupPageViewModel>
    {
        /// <summary>
        /// Each call creates and returns a new, unshared tree rooted at the outer frame. Only the
        /// currency bindings carry an explicit source; all other paths resolve against whatever
        /// binding context the returned frame receives.
        /// </summary>
        object LoadDataTemplate()
        {
            var top = new Frame()
            {
                Style = (Style)Resources["ContainerFrameStyle"],
                CornerRadius = 18,
                HeightRequest = 32,
                Margin = new Thickness(0,2,0,4),
                Padding = new Thickness(16,2,10,2),
            };

            var infoNameAndPriceAdjustmentStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Style = (Style)Resources["ListStackLayoutStyle"]
            };

            var squareColorFrame = new Frame()
            {
                Style = (Style)Resources["ContainerFrameStyle"],
                CornerRadius = 12,
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The swatch is shown only when ColorSquaresRgb passes IsNotNullOrEmptyConverter. The
            // same value also feeds BackgroundColor, so when it is shown it must convert to a
            // Color.
            squareColorFrame.SetBinding(Frame.IsVisibleProperty, new Binding { Path = "ColorSquaresRgb", Converter = (IValueConverter)Resources["IsNotNullOrEmptyConverter"] });
            squareColorFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding { Path = "ColorSquaresRgb" });
            squareColorFrame.SetBinding(Frame.BorderColorProperty, new Binding { Path = "BorderColor" });

            infoNameAndPriceAdjustmentStackLayout.Children.Add(squareColorFrame);

            var attributeNameLabel = new Label { Style = (Style)Resources["BaseLabelStyle"] };
            attributeNameLabel.SetBinding(Label.TextProperty, new Binding { Path = "Name" });
            attributeNameLabel.VerticalOptions = LayoutOptions.Center;

            infoNameAndPriceAdjustmentStackLayout.Children.Add(attributeNameLabel);

            // EndAndExpand takes the leftover width of the row and pushes the price and the
            // selector to its right end, away from the name.
            var valueSelectionStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            var priceAdjustmentStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            // The whole price group, including the sign and currency labels, is hidden when
            // PriceAdjustmentValue fails IsNotNullOrEmptyConverter.
            priceAdjustmentStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "PriceAdjustmentValue", Converter = (IValueConverter)Resources["IsNotNullOrEmptyConverter"] });

            var attributeplusSymbol2 = new Label
            {
                Style = (Style)Resources["BaseLabelStyle"],
                Text = "+"
            };
            attributeplusSymbol2.FontSize = 14;
            // The sign is chosen by comparing DecimalValue with the ZeroValue resource. For 2.50
            // only "+" matches Greater; for -1.00 only "-" matches Smaller. For zero neither
            // comparison holds, so no sign is shown.
            attributeplusSymbol2.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "PriceAdjustmentValue.DecimalValue",
                Converter = new CompareConverter
                {
                    ComparisonOperator = CompareConverter.OperatorType.Greater,
                    ComparingValue = (IComparable)Resources["ZeroValue"],
                    TrueObject = "True",
                    FalseObject = "False"
                }
            });
            priceAdjustmentStackLayout.Children.Add(attributeplusSymbol2);

            var attribueMinSymbol2 = new Label
            {
                Style = (Style)Resources["BaseLabelStyle"],
                Text = "-"
            };
            attribueMinSymbol2.FontSize = 14;
            attribueMinSymbol2.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "PriceAdjustmentValue.DecimalValue",
                Converter = new CompareConverter
                {
                    ComparisonOperator = CompareConverter.OperatorType.Smaller,
                    ComparingValue = (IComparable)Resources["ZeroValue"],
                    TrueObject = "True",
                    FalseObject = "False"
                }
            });
            priceAdjustmentStackLayout.Children.Add(attribueMinSymbol2);

            var attributeDecimalSymbol2 = new Label
            {
                Style = (Style)Resources["BaseLabelStyle"]
            };
            attributeDecimalSymbol2.FontSize = 14;
            // This is the currency symbol placed before the amount, shown through the inverted
            // converter. The label after the amount binds the same CurrencyPosition through the
            // non-inverted converter, so the symbol can sit on either side.
            attributeDecimalSymbol2.SetBinding(IsVisibleProperty, new Binding
            {
                Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductAttributesPopupPageViewModel)),
                Path = "CurrencyPosition",
                Converter = (IValueConverter)Resources["CurrencyPositionToInvertedBoolConverter"]
            });
            // FindAncestorBindingContext walks up the tree to the popup's view model, because the
            // row's own context is the attribute value rather than the page.
            var currencyText = new Binding
            {
                Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductAttributesPopupPageViewModel)),
                Path = "Currency"
            };
            attributeDecimalSymbol2.SetBinding(Label.TextProperty, currencyText);

            priceAdjustmentStackLayout.Children.Add(attributeDecimalSymbol2);

            var priceAdjustmentValueIntegerPart = new Label { Style = (Style)Resources["BaseLabelStyle"] };
            priceAdjustmentValueIntegerPart.FontSize = 14;
            // The amount is split across two labels: IntegerPart at size 14, followed by
            // DecimalPart at half that size. For example, "12" is followed by a smaller "50".
            priceAdjustmentValueIntegerPart.SetBinding(Label.TextProperty, new Binding { Path = "PriceAdjustmentValue.IntegerPart" });
            priceAdjustmentStackLayout.Children.Add(priceAdjustmentValueIntegerPart);

            var priceAdjustmentValueDecimalPart = new Label { Style = (Style)Resources["BaseLabelStyle"] };
            priceAdjustmentValueDecimalPart.FontSize = 7;
            // The small top margin shifts the reduced-size decimal digits slightly down relative
            // to the integer part.
            priceAdjustmentValueDecimalPart.Margin = new Thickness(2, 2, 2, 0);
            priceAdjustmentValueDecimalPart.SetBinding(Label.TextProperty, new Binding { Path = "PriceAdjustmentValue.DecimalPart" });
            priceAdjustmentStackLayout.Children.Add(priceAdjustmentValueDecimalPart);

            var attributeDecimalSymbol3 = new Label
            {
                Style = (Style)Resources["BaseLabelStyle"]
            };
            attributeDecimalSymbol3.FontSize = 14;
            // This is the currency symbol placed after the amount; it is the counterpart of the
            // leading symbol label.
            attributeDecimalSymbol3.SetBinding(IsVisibleProperty, new Binding
            {
                Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductAttributesPopupPageViewModel)),
                Path = "CurrencyPosition",
                Converter = (IValueConverter)Resources["CurrencyPositionToBoolConverter"]
            });
            var currencyText2 = new Binding
            {
                Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductAttributesPopupPageViewModel)),
                Path = "Currency"
            };
            attributeDecimalSymbol3.SetBinding(Label.TextProperty, currencyText2);

            priceAdjustmentStackLayout.Children.Add(attributeDecimalSymbol3);
            valueSelectionStackLayout.Children.Add(priceAdjustmentStackLayout);

            var productsTypeCheckbox = new CheckBox();
            // Both selectors report to the same OnCheckedChanged handler. Because both bind
            // CustomerEntersQty two-way, a change made through one can reach the other through the
            // row's context. The handler may then also run for the hidden control.
            productsTypeCheckbox.CheckedChanged += OnCheckedChanged;
            productsTypeCheckbox.SetDynamicResource(CheckBox.ColorProperty, "DarkBackgroundColor");
            // TwoWay writes the user's tick back into CustomerEntersQty, and it also lets later
            // changes to that property re-check or clear the box.
            productsTypeCheckbox.SetBinding(CheckBox.IsCheckedProperty, new Binding { Path = "CustomerEntersQty", Mode = BindingMode.TwoWay });
            // The checkbox appears when HasCheckBox is true. The radio button below uses the
            // inverted value, so each row shows one of the two selectors.
            productsTypeCheckbox.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "HasCheckBox" });
            productsTypeCheckbox.VerticalOptions = LayoutOptions.Center;
            // On iOS a negative right margin pulls the checkbox toward the frame's right edge;
            // other platforms get no margin.
            productsTypeCheckbox.Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(1, 0, -13, 0) : new Thickness(0);
            valueSelectionStackLayout.Children.Add(productsTypeCheckbox);

            var productsTypeRadioButton = new RadioButton();
            productsTypeRadioButton.CheckedChanged += OnCheckedChanged;
            // Every row's radio button gets this same fixed group name, so selecting one value
            // clears the others within the group.
            productsTypeRadioButton.SetValue(RadioButton.GroupNameProperty, "ProductRadioButtonAttributes");
            productsTypeRadioButton.SetBinding(RadioButton.IsCheckedProperty, new Binding { Path = "CustomerEntersQty", Mode = BindingMode.TwoWay });
            productsTypeRadioButton.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "HasCheckBox", Converter = (IValueConverter)Resources["InvertedBoolConverter"] });
            productsTypeRadioButton.VerticalOptions = LayoutOptions.Center;
            // On iOS the radio button gets a smaller negative right margin than the checkbox, for
            // the same edge alignment.
            productsTypeRadioButton.Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, -4, 0) : new Thickness(0);
            valueSelectionStackLayout.Children.Add(productsTypeRadioButton);

            // The right-aligned block goes last in the row, after the swatch and the name.
            infoNameAndPriceAdjustmentStackLayout.Children.Add(valueSelectionStackLayout);

            // The frame holds the entire row, and it is the object returned to the caller.
            top.Content = infoNameAndPriceAdjustmentStackLayout;

            return top;
        }
    }
}
