/*
 * Holds one tier price for a given quantity, with the price held as a string and as a PriceModel.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class TierPriceModel : BaseModelWithId
{
    public string Price { get; set; }
    public PriceModel PriceValue { get; set; }
    public int Quantity { get; set; }
}
