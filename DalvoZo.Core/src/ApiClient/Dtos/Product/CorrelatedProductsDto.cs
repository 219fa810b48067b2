/*
 * Response holding a list of product overviews for correlated products.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Catalog;

namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record CorrelatedProductsDto : BaseDto
    {
        public List<ProductOverviewModelDto> Products { get; set; }
    }
}
