/*
 * One picture with normal, thumbnail and full-size image URLs, plus title and alternate text.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record PictureModelDto : ModelDto
    {
        public string ImageUrl { get; set; }
        public string ThumbImageUrl { get; set; }
        public string FullSizeImageUrl { get; set; }
        public string Title { get; set; }
        public string AlternateText { get; set; }
    }
}
