/*
 * Root of the specification tree: groups hold attributes, and attributes hold values.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Products
{
    public sealed class ProductSpecificationModel : BaseModelWithId
    {
        public IList<ProductSpecificationAttributeGroupModel> Groups { get; set; }
    }
}
