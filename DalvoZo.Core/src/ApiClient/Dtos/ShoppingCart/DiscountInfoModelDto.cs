/*
 * A discount entity extended with its coupon code.
 */
namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public sealed record DiscountInfoModelDto : EntityModelDto
    {
        public string CouponCode { get; set; }
    }
}
