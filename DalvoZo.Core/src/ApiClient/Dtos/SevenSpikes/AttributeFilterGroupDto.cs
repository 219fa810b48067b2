/*
 * One attribute filter group, identified by Id and Name, holding its selectable
 * AttributeFilterItemDto values.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record AttributeFilterGroupDto : BaseDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<AttributeFilterItemDto> FilterItems { get; set; }
    }
}
