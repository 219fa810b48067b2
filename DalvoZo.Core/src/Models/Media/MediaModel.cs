/*
 * One gallery item. It holds image fields (URLs in three sizes, title, alt text, an ImageSource)
 * and video fields (URL and thumbnail), and IsVideo tells which set applies.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Media;

public sealed class MediaModel : SimpleModel
{
    public string ImageUrl { get; set; }
    public string ThumbImageUrl { get; set; }
    public string FullSizeImageUrl { get; set; }
    public string Title { get; set; }
    public string AlternateText { get; set; }
    public ImageSource Image { get; set; }
    public bool IsVideo { get; set; }
    public string VideoUrl { get; set; }
    public string VideoThumbnailUrl { get; set; }
}
