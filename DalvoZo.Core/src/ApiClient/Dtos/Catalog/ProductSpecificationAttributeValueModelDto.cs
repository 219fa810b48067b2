/*
 * Leaf of the specification tree, holding an attribute type id, a raw value string and an RGB
 * string; unlike the group and attribute records, it derives from ModelDto.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductSpecificationAttributeValueModelDto : ModelDto
    {
        public int AttributeTypeId { get; set; }

        public string ValueRaw { get; set; }

        public string ColorSquaresRgb { get; set; }
    }
}
