/*
 * Result of changing a checkout attribute: the order totals model, and the discount as text and as
 * a decimal.
 */
using DalvoZo.Core.ApiClient.Dtos.Checkout;

namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public sealed record CheckoutAttributeChangeResponse : BaseDto
    {
        public CoreOrderTotalsModelDto OrderTotalsModel { get; set; }
        public string Discount { get; set; }
        public decimal DiscountValue { get; set; }
    }
}
