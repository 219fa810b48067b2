/*
 * The price block for product lists: old and current price as text and PriceModel, the discount
 * percent as text, and flags for from-price, a disabled buy button and pre-order.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class ProductOverviewProductPriceModel : SimpleModel
{
    public string OldPrice { get; set; }
    public PriceModel OldPriceValue { get; set; }
    public string Price { get; set; }
    public PriceModel PriceValue { get; set; }
    public string DiscountPercent { get; set; }
    public bool HasFromPrice { get; set; }
    public bool DisableBuyButton { get; set; }
    public bool AvailableForPreOrder { get; set; }
}
