/*
 * The vendor filter for a category: the category id and its vendor filter items.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record VendorFilterModel7SpikesDto : ModelDto
    {
        public int CategoryId { get; set; }
        public List<VendorFilterItemDto> VendorFilterItems { get; set; }
    }
}
