/*
 * A named slider: its system name and its list of AnywhereSliderDto slides.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record AnywhereSlidersDto : EntityModelDto
    {
        public string SystemName { get; set; }
        public List<AnywhereSliderDto> Slides { get; set; }
    }
}
