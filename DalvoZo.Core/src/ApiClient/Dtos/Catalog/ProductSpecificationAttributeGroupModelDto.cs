/*
 * Middle level of the specification tree: a named group holding a list of attribute records, each
 * of which nests its own list of values.
 */
using System.Collections.Generic;
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductSpecificationAttributeGroupModelDto : EntityModelDto
    {
        public string Name { get; set; }

        public IList<ProductSpecificationAttributeModelDto> Attributes { get; set; }
    }
}
