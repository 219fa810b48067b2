/*
 * Carries a gift card's code, along with its amount and remaining balance as display strings.
 */
namespace DalvoZo.Core.Models.Orders;

public sealed class GiftCardSimpleModel : SimpleModelWithId
{
    public string CouponCode { get; set; }
    public string Amount { get; set; }
    public string Remaining { get; set; }
}
