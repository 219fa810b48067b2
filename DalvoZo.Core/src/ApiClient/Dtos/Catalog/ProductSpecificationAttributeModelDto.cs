/*
 * Holds one named specification attribute and its list of value records, sitting between a group
 * and its leaf values.
 */
using System.Collections.Generic;
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductSpecificationAttributeModelDto : EntityModelDto
    {
        public string Name { get; set; }

        public IList<ProductSpecificationAttributeValueModelDto> Values { get; set; }
    }
}
