/*
 * Response holding the carousels for widget zones as a list of WidgetZoneJCarouselsModelDto.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;

namespace DalvoZo.Core.ApiClient.Dtos.HtmlWidgets
{
    public sealed record WidgetZonesJCarouselsModelDto : BaseDto
    {
        public List<WidgetZoneJCarouselsModelDto> Carousels { get; set; }
    }
}
