/*
 * Groups seven filter DTOs with a catalog products model and category details into one data object
 * with settable properties.
 */
namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    /// <summary>
    /// Being a record, two instances are equal when every property matches, including members
    /// inherited from ModelDto.
    /// </summary>
    public sealed record FilterGroupModelDto : ModelDto
    {
        public AttributeFilterModel7SpikesDto AttributeFilter { get; set; }
	    public InStockFilterModel7SpikesDto InStockFilter { get; set; }
	    public ManufacturerFilterModel7SpikesDto ManufacturerFilter { get; set; }
	    public OnSaleFilterModel7SpikesDto OnSaleFilter { get; set; }
	    /// <summary>
	    /// This is the only property whose type is qualified with the Catalog namespace.
	    /// </summary>
	    public Catalog.CatalogProductsModelDto CatalogProductsModel { get; set; }
	    public PriceRangeFilterModel7SpikesDto PriceRangeFilter { get; set; }
	    public SpecificationFilterModel7SpikesDto SpecificationFilter { get; set; }
	    public VendorFilterModel7SpikesDto VendorFilter { get; set; }
	    public CategoryDetailsDto CategoryDetails { get; set; }
    }
}
