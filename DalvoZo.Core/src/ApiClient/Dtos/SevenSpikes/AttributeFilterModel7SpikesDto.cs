/*
 * The attribute filter for a category: the category id and its attribute filter groups.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record AttributeFilterModel7SpikesDto : ModelDto
    {
        public int CategoryId { get; set; }
        public List<AttributeFilterGroupDto> AttributeFilterGroups { get; set; }
    }
}
