/*
 * Builds, in code, the data template for one tier-price card on the product details page: a
 * quantity line such as "5+" above the price. The price is split into an integer part and a
 * smaller raised cents part. A currency label sits on one side of the price or the other. The
 * price comes from each tier item's binding context. The currency text and its side come from the
 * page view model, found by walking up the visual tree.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.ViewModels.Products;
using DalvoZo.Core.Domain;
using System.Runtime.CompilerServices;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Extensions;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        #region XamlTemplates
        /// <summary>
        /// Each item rendered with the returned template gets a new set of labels and a frame,
        /// because the factory lambda runs once per item.
        /// </summary>
        protected override DataTemplate LoadDataTemplate()
        {
            // Looks in the page's own resources first and falls back to the application's, so a
            // page-level converter overrides an app-wide one with the same key.
            object FindResource(string key) =>
                Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

            return new DataTemplate(() =>
            {
                #region Labels
                var aLabelQuantity = new Label
                {
                    FontSize = 15,
                    HorizontalOptions = LayoutOptions.Center,
                    Style = (Style)Application.Current.Resources["SemiBoldLabelStyle"],
                };
                // The "{0}+" format turns a quantity of 5 into "5+", read as "from 5 units
                // upward".
                aLabelQuantity.SetBinding(Label.TextProperty, new Binding { StringFormat = "{0}+", Path = nameof(TierPriceModel.Quantity) });

                var aLabelPrice = new Label
                {
                    FontSize = 15,
                    Style = (Style)Application.Current.Resources["SemiBoldLabelStyle"],
                };
                // Binding the integer and decimal parts to separate labels lets the cents be drawn
                // at half size (7.5 against 15).
                aLabelPrice.SetBinding(Label.TextProperty, new Binding { Path = "PriceValue.IntegerPart" });
                aLabelPrice.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");


                // Cents
                var aLabelPriceCents = new Label
                {
                    FontSize = 7.5,
                    Margin = new Thickness(2, 2.5, 2, 0),
                    Style = (Style)Application.Current.Resources["SemiBoldLabelStyle"],
                };
                // The top margin of 2.5 lifts the cents toward the top of the integer digits, and
                // the side margins of 2 keep them from touching their neighbours.
                aLabelPriceCents.SetBinding(Label.TextProperty, new Binding { Path = "PriceValue.DecimalPart" });
                aLabelPriceCents.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");


                // Currency
                var aLabelPriceCurrencyPositionRight = new Label
                {
                    FontSize = 15,
                    Style = (Style)Application.Current.Resources["SemiBoldLabelStyle"],
                };
                // The item's own context is a tier price, so the binding climbs to the nearest
                // ancestor whose context is ProductDetailsPageViewModel to read CurrencyPosition.
                // The inverted converter decides whether this label, placed before the price, is
                // shown.
                aLabelPriceCurrencyPositionRight.SetBinding(VisualElement.IsVisibleProperty, new Binding
                {
                    Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductDetailsPageViewModel)),
                    Path = nameof(ProductDetailsPageViewModel.CurrencyPosition),
                    Converter = (IValueConverter)FindResource("CurrencyPositionToInvertedBoolConverter")
                });
                aLabelPriceCurrencyPositionRight.SetBinding(Label.TextProperty, new Binding { Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductDetailsPageViewModel)), Path = nameof(ProductDetailsPageViewModel.Currency) });
                aLabelPriceCurrencyPositionRight.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");

                var aLabelPriceCurrencyPositionLeft = new Label
                {
                    FontSize = 15,
                    Style = Application.Current.Resources["SemiBoldLabelStyle"] as Style,
                };
                // Uses the non-inverted converter on the same CurrencyPosition, so the currency
                // label after the price is driven by the opposite test from the one before it.
                aLabelPriceCurrencyPositionLeft.SetBinding(VisualElement.IsVisibleProperty, new Binding
                {
                    Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductDetailsPageViewModel)),
                    Path = nameof(ProductDetailsPageViewModel.CurrencyPosition),
                    Converter = (IValueConverter)FindResource("CurrencyPositionToBoolConverter")
                });
                aLabelPriceCurrencyPositionLeft.SetBinding(Label.TextProperty, new Binding { Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductDetailsPageViewModel)), Path = nameof(ProductDetailsPageViewModel.Currency) });
                aLabelPriceCurrencyPositionLeft.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                #endregion
                
                // Zero spacing keeps the currency, integer part and cents flush, so the whole
                // price reads as one value.
                var aStackLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children = { aLabelPriceCurrencyPositionRight, aLabelPrice, aLabelPriceCents, aLabelPriceCurrencyPositionLeft }
                };


                var aStackLayoutPrices = new StackLayout
                {
                    Spacing = 6,
                    Children = { aLabelQuantity, aStackLayout }
                };
                
                // The frame supplies the card look through the shared ContainerFrameStyle, and its
                // padding is 10 horizontal and 6 vertical.
                var aFrame = new Frame
                {
                    Padding = new Thickness(10, 6),
                    Style = Application.Current.Resources["ContainerFrameStyle"] as Style,
                    Content = aStackLayoutPrices
                };
                
               return aFrame;
            });

        }
        #endregion

    }
}
