/*
 * Holds one specification value as raw text, an int type id and an RGB string, none of which is
 * parsed here.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class ProductSpecificationAttributeValueModel : BaseModelWithId
{
    public int AttributeTypeId { get; set; }
    public string ValueRaw { get; set; }
    public string ColorSquaresRgb { get; set; }
}
