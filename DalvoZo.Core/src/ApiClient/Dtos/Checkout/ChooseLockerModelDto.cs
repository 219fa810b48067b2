/*
 * Locker-selection form model: optional county and city ids, a free-text city, and option lists
 * for counties and cities.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record ChooseLockerModelDto : ModelDto
    {
        /// <summary>
        /// Both option lists start empty rather than null, so they can be filled or enumerated at
        /// once.
        /// </summary>
        public ChooseLockerModelDto()
        {
            this.AvailableCounties = new List<SelectListItemDto>();
            this.AvailableCities = new List<SelectListItemDto>();
        }

        public int? CountyId { get; set; }

        public IList<SelectListItemDto> AvailableCounties { get; set; }

        public int? CityId { get; set; }

        public string City { get; set; }

        public IList<SelectListItemDto> AvailableCities { get; set; }
    }
}
