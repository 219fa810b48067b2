/*
 * One slide with a system name, desktop and mobile image URLs, and the ActionModel attached to it.
 */
namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class AnywhereSliderModel : BaseModelWithId
{
    public string SystemName { get; set; }
    public string ImageUrl { get; set; }
    public string MobileImageUrl { get; set; }
    public ActionModel SlideAction { get; set; }
}
