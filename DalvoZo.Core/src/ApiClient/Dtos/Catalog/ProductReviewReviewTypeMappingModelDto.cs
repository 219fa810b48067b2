/*
 * Holds one rating that ties a product review id to a review type id, plus a name and a visibility
 * flag, as a sealed record with settable properties.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductReviewReviewTypeMappingModelDto : EntityModelDto
    {
        public int ProductReviewId { get; set; }

        public int ReviewTypeId { get; set; }

        public int Rating { get; set; }

        public string Name { get; set; }

        public bool VisibleToAllCustomers { get; set; }
    }
}
