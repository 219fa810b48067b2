/*
 * Holds a video URL and its thumbnail URL, and either one may be null.
 */
#nullable enable
namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record VideoModelDto : ModelDto
    {
        public string? VideoUrl { get; set; }

        public string? VideoThumbnailUrl { get; set; }
    }
}
