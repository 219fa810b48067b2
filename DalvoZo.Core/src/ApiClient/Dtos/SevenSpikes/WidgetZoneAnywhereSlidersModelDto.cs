/*
 * The sliders placed in one widget zone, named by WidgetZone; the nested model holds the
 * AnywhereSlidersDto list one level down, as Sliders.Sliders.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record WidgetZoneAnywhereSlidersModelDto : ModelDto
    {
        public string WidgetZone { get; set; }
        public AnywhereSlidersModelDto Sliders { get; set; }
        public sealed record AnywhereSlidersModelDto : ModelDto
        {
            public List<AnywhereSlidersDto> Sliders { get; set; }
        }
    }
}
