/*
 * Yes and no helpfulness vote counts for one product review, identified by ProductReviewId.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductReviewHelpfulnessModelDto : ModelDto
    {
        public int ProductReviewId { get; set; }
        public int HelpfulYesTotal { get; set; }
        public int HelpfulNoTotal { get; set; }
    }
}
