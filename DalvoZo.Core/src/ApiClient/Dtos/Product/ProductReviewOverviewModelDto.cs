/*
 * Review summary for a product: sum of ratings, number of reviews, and whether customer reviews
 * are allowed.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record ProductReviewOverviewModelDto : ModelDto
    {
        public int ProductId { get; set; }
        public int RatingSum { get; set; }
        public int TotalReviews { get; set; }
        public bool AllowCustomerReviews { get; set; }
    }
}
