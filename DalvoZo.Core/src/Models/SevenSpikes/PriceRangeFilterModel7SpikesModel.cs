/*
 * The price filter bounds, MinPrice and MaxPrice, and the chosen range.
 */
using DalvoZo.Core.Models.Catalog;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class PriceRangeFilterModel7SpikesModel : SimpleModel
{
    public decimal MinPrice { get; set; }
    public decimal MaxPrice { get; set; }
    /// <summary>
    /// Starts as a new PriceRangeModel, so it is not null unless null is assigned to it.
    /// </summary>
    public PriceRangeModel SelectedPriceRange { get; set; } = new PriceRangeModel();
}
