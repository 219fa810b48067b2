/*
 * Bundles the filter kinds for one listing (attribute, in-stock, manufacturer, on-sale, price
 * range, specification and vendor) with the category details. Each one stays null until assigned.
 */
namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class FilterGroupModel : SimpleModel
{
    public AttributeFilterModel7SpikesModel AttributeFilter { get; set; }
    public InStockFilterModel7SpikesModel InStockFilter { get; set; }
    public ManufacturerFilterModel7SpikesModel ManufacturerFilter { get; set; }
    public OnSaleFilterModel7SpikesModel OnSaleFilter { get; set; }
    public PriceRangeFilterModel7SpikesModel PriceRangeFilter { get; set; }
    public SpecificationFilterModel7SpikesModel SpecificationFilter { get; set; }
    public VendorFilterModel7SpikesModel VendorFilter { get; set; }
    public CategoryDetailsModel CategoryDetails { get; set; }
}
