/*
 * Shows how one subscription level affects a product's price, with the old and adjusted prices
 * each held as a string and as a PriceModel.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class SubscriptionBenefitsModel : SimpleModel
{
    public string SubscriptionLevelName { get; set; }
    public string ProductSeName { get; set; }
    public string OldPrice { get; set; }
    public PriceModel OldPriceValue { get; set; }
    public string AdjustedPrice { get; set; }
    public PriceModel AdjustedPriceValue { get; set; }
    public bool IsActive { get; set; }
}
