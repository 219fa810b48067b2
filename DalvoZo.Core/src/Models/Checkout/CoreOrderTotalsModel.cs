/*
 * Holds order totals as display strings with matching PriceModel values, plus reward points to
 * earn and a terms flag.
 */
using DalvoZo.Core.Models.Products;

namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreOrderTotalsModel : SimpleModel
{
    public string SubTotal { get; set; }
    public PriceModel SubtotalValue { get; set; }
    public string Shipping { get; set; }
    public PriceModel ShippingValue { get; set; }
    public string Discount { get; set; }
    public PriceModel DiscountValue { get; set; }
    public string RedeemedRewardPointsAmount { get; set; }
    public PriceModel RedeemedRewardPointsAmountValue { get; set; }
    public PriceModel OrderTotalValue { get; set; }
    public int WillEarnRewardPoints { get; set; }
    public bool TermsOfServiceOnOrderConfirmPage { get; set; }

    /// <summary>
    /// Only OrderTotal notifies, so the total text can be updated in place; other values show
    /// changes only when the whole totals model is replaced, and no string is derived from its
    /// PriceModel.
    /// </summary>
    private string orderTotal;
    public string OrderTotal { get => orderTotal; set { orderTotal = value; OnPropertyChanged(nameof(OrderTotal)); } }
}
