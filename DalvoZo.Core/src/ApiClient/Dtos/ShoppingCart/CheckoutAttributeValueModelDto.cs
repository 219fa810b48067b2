/*
 * One value of a checkout attribute: name, color-squares RGB string, price adjustment as text, and
 * whether it is preselected.
 */
namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public sealed record CheckoutAttributeValueModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string ColorSquaresRgb { get; set; }
        public string PriceAdjustment { get; set; }
        public bool IsPreSelected { get; set; }
    }
}
