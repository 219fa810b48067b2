/*
 * Holds the lists for a partner landing view: categories, each with its own partners, and a
 * separate flat list of partners.
 */
#nullable enable
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Partner
{
    public sealed record PartnerLandingModelDto : ModelDto
    {
        public IList<PartnerCategoryModelDto> PartnerCategories { get; set; }

        public IList<PartnerModelDto> Partners { get; set; }

        /// <summary>
        /// Both lists start empty, so they are not null unless a setter later replaces them.
        /// </summary>
        public PartnerLandingModelDto()
        {
            PartnerCategories = new List<PartnerCategoryModelDto>();
            Partners = new List<PartnerModelDto>();
        }
    }
}
