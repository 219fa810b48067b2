/*
 * Response holding a list of WidgetZoneAnywhereSlidersModelDto slider entries for widget zones.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;

namespace DalvoZo.Core.ApiClient.Dtos.HtmlWidgets
{
    public sealed record WidgetZonesAnywhereSlidersModelDto : BaseDto
    {
        public List<WidgetZoneAnywhereSlidersModelDto> WidgetSliders { get; set; }
    }
}
