/*
 * Order totals at checkout. Each money figure appears twice, as a string and as a decimal, such as
 * SubTotal beside SubtotalValue and OrderTotal beside OrderTotalValue.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CoreOrderTotalsModelDto : ModelDto
    {
        public string SubTotal { get; set; }
        public decimal SubtotalValue { get; set; }
        public string Shipping { get; set; }
        public decimal ShippingValue { get; set; }
        public string Discount { get; set; }
        public decimal DiscountValue { get; set; }
        /// <summary>
        /// Reward points come as points redeemed, their money amount in both forms, and the points
        /// this order will earn.
        /// </summary>
        public int RedeemedRewardPoints { get; set; }
        public string RedeemedRewardPointsAmount { get; set; }
        public decimal RedeemedRewardPointsAmountValue { get; set; }
        public int WillEarnRewardPoints { get; set; }
        public string OrderTotal { get; set; }
        public decimal OrderTotalValue { get; set; }
        public bool TermsOfServiceOnOrderConfirmPage { get; set; }
    }
}
