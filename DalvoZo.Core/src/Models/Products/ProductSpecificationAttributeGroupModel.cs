/*
 * Names one group of specification attributes. Attributes stays null until it is assigned.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Products;

public sealed class ProductSpecificationAttributeGroupModel : BaseModelWithId
{
    public string Name { get; set; }
    public IList<ProductSpecificationAttributeModel> Attributes { get; set; }
}
