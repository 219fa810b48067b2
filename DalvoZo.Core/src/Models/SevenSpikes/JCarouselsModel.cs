/*
 * The carousels belonging to one widget zone.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class JCarouselsModel : SimpleModel
{
    public string WidgetZone { get; set; }
    public List<JCarouselModel> Items { get; set; }
}
