using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

/// <summary>
/// One widget zone: a container of sliders, each holding its slides.
/// </summary>
public sealed class AnywhereSlidersModel : SimpleModel
{
    public string WidgetZone { get; set; }
    public AnywhereSlidersModelContainer SlidesContainer { get; set; }

    public sealed class AnywhereSlidersModelContainer : SimpleModel
    {
        public IList<AnywhereSliderModelContainer> Sliders { get; set; }
    }

    public sealed class AnywhereSliderModelContainer : BaseModelWithId
    {
        public string SystemName { get; set; }
        public IList<AnywhereSliderModel> Slides { get; set; }
    }
}
