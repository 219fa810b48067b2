/*
 * The specification filter for a category: the category id and its specification filter groups.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record SpecificationFilterModel7SpikesDto : ModelDto
    {
        public int CategoryId { get; set; }
        public List<SpecificationFilterGroupDto> SpecificationFilterGroups { get; set; }
    }
}
