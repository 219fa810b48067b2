/*
 * Holds a flat specification entry with one name, one raw value and a bool flag.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class SimpleProductSpecificationAttributeModel : BaseModelWithId
{
    public string Name { get; set; }
    public string ValueRaw { get; set; }
    public bool IsWhiteLabel { get; set; }
}
