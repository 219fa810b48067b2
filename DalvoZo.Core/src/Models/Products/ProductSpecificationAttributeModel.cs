/*
 * Holds one named specification attribute and its list of values, which stays null until assigned.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Products;

public sealed class ProductSpecificationAttributeModel : BaseModelWithId
{
    public string Name { get; set; }
    public IList<ProductSpecificationAttributeValueModel> Values { get; set; }
}
