/*
 * Builds the product tile as a vertical stack of picture, name, old price, "from" marker and
 * current price, with every value bound by path against the item's binding context; each read of
 * the property creates a new DataTemplate.
 */
using DalvoZo.Core.Extensions;
using DalvoZo.Core.ViewModels.Home;
using System;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Home;

/// <summary>
/// The home page.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class HomePage : BaseContentPage<HomePageViewModel>
{
    /// <summary>
    /// Template of a product tile: picture, name, old price and current price.
    /// </summary>
    internal static DataTemplate ProductItemTemplate => new DataTemplate(() =>
    {
        var picture = new Image();
        // The path walks nested properties, so the image source comes from the item's
        // DefaultPictureModel rather than the item itself.
        picture.SetBinding(Image.SourceProperty, "DefaultPictureModel.ImageUrl");

        var name = new Label();
        name.SetBinding(Label.TextProperty, "Name");

        // Both old-price parts sit as spans in one label, so they render as one line while binding
        // separately.
        var oldPriceInteger = new Span();
        oldPriceInteger.SetBinding(Span.TextProperty, "ProductPrice.OldPriceValue.IntegerPart");
        var oldPriceDecimal = new Span();
        oldPriceDecimal.SetBinding(Span.TextProperty, "ProductPrice.OldPriceValue.DecimalPart");

        var oldPriceText = new FormattedString();
        oldPriceText.Spans.Add(oldPriceInteger);
        oldPriceText.Spans.Add(oldPriceDecimal);

        var oldPrice = new Label { FormattedText = oldPriceText };
        // The converter hides the whole old-price label when OldPriceValue is null or empty.
        oldPrice.SetBinding(VisualElement.IsVisibleProperty, new Binding("ProductPrice.OldPriceValue", converter: new IsNotNullOrEmptyConverter()));

        var fromPrice = new Label();
        // Visibility binds straight to the boolean HasFromPrice, without a converter.
        fromPrice.SetBinding(VisualElement.IsVisibleProperty, "ProductPrice.HasFromPrice");

        var priceInteger = new Span();
        priceInteger.SetBinding(Span.TextProperty, "ProductPrice.PriceValue.IntegerPart");
        var priceDecimal = new Span();
        priceDecimal.SetBinding(Span.TextProperty, "ProductPrice.PriceValue.DecimalPart");

        var priceText = new FormattedString();
        priceText.Spans.Add(priceInteger);
        priceText.Spans.Add(priceDecimal);

        // The current price has no visibility binding, so it shows on every tile.
        var price = new Label { FormattedText = priceText };

        // The order of the children sets the top-to-bottom order, since a StackLayout is vertical
        // by default.
        return new StackLayout
        {
            Children =
            {
                picture,
                name,
                oldPrice,
                fromPrice,
                price
            }
        };
    });
}
