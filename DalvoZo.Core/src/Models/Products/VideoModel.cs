/*
 * Holds a video's URL and its thumbnail URL and nothing more.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class VideoModel : SimpleModel
{
    public string VideoUrl { get; set; }
    public string VideoThumbnailUrl { get; set; }
}
