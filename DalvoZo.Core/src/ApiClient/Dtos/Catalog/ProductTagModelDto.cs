/*
 * Holds a tag's name, its SeName string and an integer product count, as a sealed record deriving
 * from EntityModelDto.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductTagModelDto : EntityModelDto
    {
        public string Name { get; set; }

        public string SeName { get; set; }

        public int ProductCount { get; set; }
    }
}
