/*
 * Holds a named partner category and the partners listed under it.
 */
#nullable enable
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Partner
{
    public sealed record PartnerCategoryModelDto : ModelDto
    {
        public string? Name { get; set; }

        public IList<PartnerModelDto> Partners { get; set; }

        public PartnerCategoryModelDto()
        {
            // The list starts empty rather than null, so callers can add to it or loop over it
            // without checking.
            Partners = new List<PartnerModelDto>();
        }
    }
}
