/*
 * One sale-of-the-day offer: its id, its title and the wrapped product overviews it contains.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.HtmlWidgets
{
    public sealed record SaleOfTheDayOfferModelDto : EntityModelDto
    {
        public string Title { get; set; }
        public List<ProductOverviewModelWithThumbsDto> Products { get; set; }
    }
}
