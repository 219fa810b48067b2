/*
 * An image's URLs in three sizes, its title, alternate text and a Xamarin.Forms ImageSource. These
 * are the image fields of MediaModel without the video ones.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Media;

public sealed class PictureModel : SimpleModel
{
    public string ImageUrl { get; set; }
    public string ThumbImageUrl { get; set; }
    public string FullSizeImageUrl { get; set; }
    public string Title { get; set; }
    public string AlternateText { get; set; }
    public ImageSource Image { get; set; }
}
