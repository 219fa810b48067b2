/*
 * A list of product overviews plus the attribute, in-stock, manufacturer, on-sale and
 * specification filter models, each sent as a JSON string rather than a typed DTO.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Catalog;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record ProductsModelDto : ModelDto
    {
        public List<ProductOverviewModelDto> Products { get; set; }
        public string AttributeFilterModel7SpikesJson { get; set; }
        public string InStockFilterModel7SpikesJson { get; set; }
        public string ManufacturerFilterModel7SpikesJson { get; set; }
        public string OnSaleFilterModel7SpikesJson { get; set; }
        public string SpecificationFilterModel7SpikesJson { get; set; }
    }
}
