/*
 * Response to a helpfulness vote, with a result message and the yes and no totals.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record SetProductReviewHelpfulnessResponse : BaseDto
    {
        public string Result { get; set; }
        public int TotalYes { get; set; }
        public int TotalNo { get; set; }
    }
}
