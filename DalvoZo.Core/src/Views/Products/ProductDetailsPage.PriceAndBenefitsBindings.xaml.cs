/*
 * Supplies the product details page with bindings for currency, price parts, subscription
 * benefits, old price and the connect command. Each getter builds a new Binding with no Source, so
 * it resolves against the BindingContext of the element it is set on.
 */
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private static BindingBase CurrencyPositionBinding =>
            new Binding(nameof(ProductDetailsPageViewModel.CurrencyPosition));

        private static BindingBase CurrencyBinding =>
            new Binding(nameof(ProductDetailsPageViewModel.Currency));

        /// <summary>
        /// Unlike the nameof paths, these dotted string paths are not checked by the compiler, so
        /// renaming any property along the path breaks the binding at runtime rather than at build.
        /// </summary>
        private static BindingBase PriceIntegerPartBinding =>
            new Binding("ProductDetailsModel.ProductPrice.PriceValue.IntegerPart");

        private static BindingBase PriceDecimalPartBinding =>
            new Binding("ProductDetailsModel.ProductPrice.PriceValue.DecimalPart");

        private static BindingBase SubscriptionBenefitsBinding =>
            new Binding("ProductDetailsModel.SubscriptionBenefits");

        private static BindingBase ConnectCommandBinding =>
            new Binding(nameof(ProductDetailsPageViewModel.ConnectCommand));

        private static BindingBase OldPriceBinding =>
            new Binding("ProductDetailsModel.ProductPrice.OldPrice");

        /// <summary>
        /// Old and adjusted benefit prices come as separate integer and decimal parts, so each part
        /// has its own binding.
        /// </summary>
        private static BindingBase BenefitsOldPriceIntegerPartBinding =>
            new Binding("ProductDetailsModel.SubscriptionBenefits.OldPriceValue.IntegerPart");

        private static BindingBase BenefitsOldPriceDecimalPartBinding =>
            new Binding("ProductDetailsModel.SubscriptionBenefits.OldPriceValue.DecimalPart");

        private static BindingBase BenefitsAdjustedPriceIntegerPartBinding =>
            new Binding("ProductDetailsModel.SubscriptionBenefits.AdjustedPriceValue.IntegerPart");

        private static BindingBase BenefitsAdjustedPriceDecimalPartBinding =>
            new Binding("ProductDetailsModel.SubscriptionBenefits.AdjustedPriceValue.DecimalPart");
    }
}
