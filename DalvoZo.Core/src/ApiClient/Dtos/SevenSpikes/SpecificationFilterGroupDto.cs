/*
 * One specification filter group, identified by Id and Name, holding its selectable
 * SpecificationFilterItemDto values.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record SpecificationFilterGroupDto : BaseDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<SpecificationFilterItemDto> FilterItems { get; set; }
    }
}
