/*
 * A sale-of-the-day offer with its title and its wrapped product overviews.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class SaleOfTheDayOfferModel : BaseModelWithId
{
    public string Title { get; set; }
    public List<ProductOverviewModelWithThumbs> Products { get; set; }
}
