/*
 * Root of the specification tree, holding the list of attribute groups; it derives from ModelDto
 * rather than EntityModelDto.
 */
using System.Collections.Generic;
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductSpecificationModelDto : ModelDto
    {
        public IList<ProductSpecificationAttributeGroupModelDto> Groups { get; set; }
    }
}
