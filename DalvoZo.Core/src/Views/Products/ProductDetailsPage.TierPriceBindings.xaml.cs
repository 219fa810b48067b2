/*
 * Binds three labels to a tier price's quantity and to its price split into integer and decimal
 * parts, so each label's binding context must expose the TierPriceModel members named in the
 * paths.
 */
using AutoMapper;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private static void BindTierPrice(Label quantityLabel, Label integerPartLabel, Label decimalPartLabel)
        {
            quantityLabel.SetBinding(Label.TextProperty, nameof(TierPriceModel.Quantity));
            // The dotted path makes the binding read PriceValue from the context first, then read
            // IntegerPart from that price object.
            integerPartLabel.SetBinding(Label.TextProperty, nameof(TierPriceModel.PriceValue) + "." + nameof(PriceModel.IntegerPart));
            decimalPartLabel.SetBinding(Label.TextProperty, nameof(TierPriceModel.PriceValue) + "." + nameof(PriceModel.DecimalPart));
        }
    }
}
