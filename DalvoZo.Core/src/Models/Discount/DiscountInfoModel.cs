/*
 * A discount entry that carries only a coupon code beyond the base class members.
 */
namespace DalvoZo.Core.Models.Discount;

public sealed class DiscountInfoModel : BaseModelWithId
{
    public string CouponCode { get; set; }
}
