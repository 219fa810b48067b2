/*
 * Review page for one product. It holds the existing reviews in Items, the AddProductReview form,
 * the available review types and the per-type ratings being submitted.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductReviewsModelDto : ModelDto
    {
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductSeName { get; set; }
        public List<ProductReviewModelDto> Items { get; set; }
        public AddProductReviewModelDto AddProductReview { get; set; }
        public List<ReviewTypeModelDto> ReviewTypeList { get; set; }
        public List<AddProductReviewReviewTypeMappingModelDto> AddAdditionalProductReviewList { get; set; }
    }
}
