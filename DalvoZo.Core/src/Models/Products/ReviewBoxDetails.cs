/*
 * Holds review statistics. The total count, ReviewMedia and the five per-star counts are all set
 * independently, and nothing here computes one from another.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class ReviewBoxDetails : BaseModel
{
    public double ReviewMedia { get; set; }
    public int ReviewNumber { get; set; }

    public int ReviewOneStarNumber { get; set; }

    public int ReviewTwoStarNumber { get; set; }

    public int ReviewThreeStarNumber { get; set; }

    public int ReviewFourStarNumber { get; set; }

    public int ReviewFiveStarNumber { get; set; }
}
