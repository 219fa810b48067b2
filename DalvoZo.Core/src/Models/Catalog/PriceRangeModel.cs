/*
 * Holds an optional lower and upper price; either may be null, and nothing checks that From is at
 * most To.
 */
namespace DalvoZo.Core.Models.Catalog;

public sealed class PriceRangeModel : SimpleModel
{
    public decimal? From { get; set; }
    public decimal? To { get; set; }
}
