/*
 * Rating for one review type, holding that type's id, name and required flag beside the Rating
 * value.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record AddProductReviewReviewTypeMappingModelDto : EntityModelDto
    {
        public int ReviewTypeId { get; set; }
        public int Rating { get; set; }
        public string Name { get; set; }
        public bool IsRequired { get; set; }
    }
}
