/*
 * A review summary with product id, rating sum, review count and a decimal Rating, all plain
 * settable values.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class ProductReviewOverviewModel : SimpleModel
{
    public int ProductId { get; set; }
    public int RatingSum { get; set; }
    public int TotalReviews { get; set; }
    public decimal Rating { get; set; }
}
