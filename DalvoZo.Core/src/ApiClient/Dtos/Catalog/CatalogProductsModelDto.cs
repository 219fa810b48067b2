/*
 * One page of catalog products. It combines the inherited paging numbers with the product
 * overviews, the sort options offered, the current ordering as a JSON string and a message for
 * empty results.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record CatalogProductsModelDto : BasePageableModelDto
    {
        public List<ProductOverviewModelDto> Products { get; set; }
        public List<SelectListItemDto> AvailableSortOptions { get; set; }
        public string CurrentOrderByJson { get; set; }
        public string NoResultMessage { get; set; }
    }
}
