/*
 * Wrapper around one ProductOverviewModelDto, used as the item type of sale-of-the-day product
 * lists.
 */
using DalvoZo.Core.ApiClient.Dtos.Catalog;

namespace DalvoZo.Core.ApiClient.Dtos.HtmlWidgets
{
    public sealed record ProductOverviewModelWithThumbsDto : ModelDto
    {
        public ProductOverviewModelDto ProductOverviewModel { get; set; }
    }
}
