/*
 * Describes a filtered product listing: the category, manufacturer, vendor or keyword that scopes
 * it, the sort order, page size and page number, the query string, the search category and
 * manufacturer ids, and the current model of each filter kind (price range, attributes, stock,
 * manufacturers, on sale, specifications, vendors).
 */
namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record FilteredProductsModelDto : ModelDto
    {
        public int CategoryId { get; set; }
        public int ManufacturerId { get; set; }
        public int VendorId { get; set; }
        public string Keyword { get; set; }
        /// <summary>
        /// Orderby and Pagesize are nullable, so "not set" can be told apart from any value;
        /// PageNumber has no such state.
        /// </summary>
        public int? Orderby { get; set; }
        public int? Pagesize { get; set; }
        public int PageNumber { get; set; }
        public string QueryString { get; set; }
        public int SearchCategoryId { get; set; }
        public int SearchManufacturerId { get; set; }
        public bool ShouldNotStartFromFirstPage { get; set; }
        public PriceRangeFilterModel7SpikesDto PriceRangeFilterModel7Spikes { get; set; }
        public AttributeFilterModel7SpikesDto AttributeFiltersModel7Spikes { get; set; }
        public InStockFilterModel7SpikesDto InStockFilterModel { get; set; }
        public ManufacturerFilterModel7SpikesDto ManufacturerFiltersModel7Spikes { get; set; }
        public OnSaleFilterModel7SpikesDto OnSaleFilterModel { get; set; }
        public SpecificationFilterModel7SpikesDto SpecificationFiltersModel7Spikes { get; set; }
        public VendorFilterModel7SpikesDto VendorFiltersModel7Spikes { get; set; }
    }
}
