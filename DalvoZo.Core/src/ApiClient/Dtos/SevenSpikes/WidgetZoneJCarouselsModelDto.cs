/*
 * The carousels placed in one widget zone, named by WidgetZone, as a list of JCarouselsModelDto.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record WidgetZoneJCarouselsModelDto : ModelDto
    {
        public string WidgetZone { get; set; }
        public List<JCarouselsModelDto> Carousels { get; set; }
    }
}
