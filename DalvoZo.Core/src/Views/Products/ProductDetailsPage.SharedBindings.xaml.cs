/*
 * Wires the product details page's controls to its view model by binding each control property to
 * a property path. These paths resolve against the page's binding context, so the bindings only
 * produce values once that context is a ProductDetailsPageViewModel. Most paths are top-level view
 * model properties. Dotted paths reach into ProductDetailsModel and fall back to defaults while
 * that object is null. A nested converter turns the pre-order flag into the localized add-to-cart
 * or add-to-order title.
 */
using DalvoZo.Core.Extensions;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WebViewPage;
using DalvoZo.Core.Controls;
using DalvoZo.Core.Converters;
using DalvoZo.Core.Global;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.State;
using System;
using System.Globalization;
using Xamarin.CommunityToolkit.Converters;
using ResxLanguage = Localizations.TeldeRio;

#pragma warning disable XF0001
#pragma warning disable XF0002

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        /// <summary>
        /// Every named element must already be assigned when this runs, because each call
        /// dereferences it directly. Setting a binding replaces any earlier binding on the same
        /// property, so calling this again is harmless.
        /// </summary>
        private void SharedBinding()
        {
            SubscriptionPriceLbl.SetBinding(PriceLabel.CurrencyPositionProperty, nameof(ProductDetailsPageViewModel.CurrencyPosition));
            SubscriptionPriceLbl.SetBinding(PriceLabel.CurrencyProperty, nameof(ProductDetailsPageViewModel.Currency));
            TierPriceList.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ProductDetailsPageViewModel.TierPricesList));
            EstimatedShippingLbl.SetBinding(Label.TextProperty, nameof(ProductDetailsPageViewModel.EstimatedShipping));
            // Shipping is hidden for ticket products, while the consultant phone layout bound
            // below is shown for them, so at most one of the two is visible.
            EstimatedShippingStackLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductDetailsPageViewModel.IsTicketProduct), converter: new InvertedBoolConverter());
            DecreaseQuantityCommand.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductDetailsPageViewModel.DecreaseQuantityCommand));
            AmountOfProductsLbl.SetBinding(Label.TextProperty, nameof(ProductDetailsPageViewModel.AmountOfProducts));
            IncreaseQuantityCommand.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductDetailsPageViewModel.IncreaseQuantityCommand));
            AddToCartCommand.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductDetailsPageViewModel.AddToCartCommand));
            // The title follows AvailableForPreOrder through the nested converter instead of
            // binding to a string property.
            AddToCartCommandTitle.SetBinding(Label.TextProperty, "ProductDetailsModel.AddToCart.AvailableForPreOrder", converter: new PreOrderTitleConverter());
            AttachmentStackLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductDetailsPageViewModel.HasAttachments));
            AttachmentCollectionView.SetBinding(ItemsView.ItemsSourceProperty, nameof(ProductDetailsPageViewModel.Attachments));
            CorrelatedProductsFlexCollectionView.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductDetailsPageViewModel.ShowCorrelatedProducts));
            CorrelatedProductsFlexCollectionView.SetBinding(ItemsView.ItemsSourceProperty, nameof(ProductDetailsPageViewModel.CorrelatedProducts));
            OneyXFrame.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductDetailsPageViewModel.IsOneyVisible));

            // Contest visibility and colour come from separate properties. The same ContestColor
            // drives both the border background and the title text colour.
            ContestView.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductDetailsPageViewModel.IsContestEligible));
            PointLayoutBorder.SetBinding(VisualElement.BackgroundColorProperty, nameof(ProductDetailsPageViewModel.ContestColor));
            ContestTitleLbl.SetBinding(Label.TextColorProperty, nameof(ProductDetailsPageViewModel.ContestColor));
            PointCountLbl.SetBinding(Label.TextProperty, "ProductDetailsModel.PointCount");
            // The "F" format uses the current culture's default decimal count, so a value of 12.5
            // shows as "12.50" in an en-US culture.
            PointsValueLbl.SetBinding(Label.TextProperty, "ProductDetailsModel.PointsValue", stringFormat: "{0:F}");
            ConsultantPhoneLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductDetailsPageViewModel.IsTicketProduct));
            ConsultantPhoneCommand.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductDetailsPageViewModel.ConsultantPhoneCommand));
            // The warning appears only when Published is false. Before ProductDetailsModel is set,
            // the binding passes no value through the converter, so the warning keeps its default
            // visibility.
            WarningLayout.SetBinding(VisualElement.IsVisibleProperty, "ProductDetailsModel.Published", converter: new InvertedBoolConverter());
            ShareFacebookCommand.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductDetailsPageViewModel.ShareOnFacebookCommand));
            ShareWhatsAppCommand.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductDetailsPageViewModel.ShareOnWhatsAppCommand));

            // The carousel list height is bound rather than measured, so the view model decides
            // how tall the list is.
            RelatedProductsJCarouselsList.SetBinding(VisualElement.HeightRequestProperty, nameof(ProductDetailsPageViewModel.RelatedProductsJCarouselsHeight));
            RelatedProductsJCarousels.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductDetailsPageViewModel.ShowRelatedProductsJCarousels));
        }

        /// <summary>
        /// Maps a pre-order flag to a localized button caption, and maps the caption back to the
        /// flag.
        /// </summary>
        private sealed class PreOrderTitleConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Only a boxed true selects AddToOrder. False, null or any non-bool value falls
                // back to AddToCart.
                return value is bool availableForPreOrder && availableForPreOrder ? ResxLanguage.AddToOrder : ResxLanguage.AddToCart;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Returns true only when the text exactly matches the AddToOrder resource. Null,
                // AddToCart or any other text returns false.
                return string.Equals(value as string, ResxLanguage.AddToOrder);
            }
        }
    }
}
