/*
 * One slide with its system name, a picture path and a mobile-app picture path, and the
 * ActionModelDto it links to.
 */
namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record AnywhereSliderDto : EntityModelDto
    {
        public string SystemName { get; set; }
        public string PicturePath { get; set; }
        public string MobileAppPicturePath { get; set; }
        public ActionModelDto SlideAction { get; set; }
    }
}
