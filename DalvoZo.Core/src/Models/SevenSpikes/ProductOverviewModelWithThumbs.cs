/*
 * Wraps a single ProductOverviewModel and adds no fields of its own.
 */
using DalvoZo.Core.Models.Products;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class ProductOverviewModelWithThumbs : SimpleModel
{
    public ProductOverviewModel ProductOverviewModel { get; set; }
}
