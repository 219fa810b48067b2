/*
 * Review being submitted, with title, text and rating, plus SuccessfullyAdded and Result fields
 * for the outcome.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record AddProductReviewModelDto : ModelDto
    {
        public string Title { get; set; }
        public string ReviewText { get; set; }
        public int Rating { get; set; }
        public bool SuccessfullyAdded { get; set; }
        public string Result { get; set; }
    }
}
