/*
 * The manufacturer filter for a category: the category id and its list of
 * ManufacturerFilterItemDto options.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record ManufacturerFilterModel7SpikesDto : ModelDto
    {
        public int CategoryId { get; set; }
        public List<ManufacturerFilterItemDto> ManufacturerFilterItems { get; set; }
    }
}
