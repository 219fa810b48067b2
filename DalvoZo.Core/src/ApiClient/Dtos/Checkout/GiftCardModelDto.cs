/*
 * Gift card coupon code, amount and remaining value, all held as strings.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout;

public sealed record GiftCardModelDto : ModelDto
{
    public string CouponCode { get; set; }

    public string Amount { get; set; }

    public string Remaining { get; set; }
}
