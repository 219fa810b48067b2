/*
 * Holds address data on top of AddressDto: text values, each paired with two flags, nullable city
 * and street IDs, option lists and further switches. It has no logic of its own, and as a record
 * it compares instances by value across all of these and the base properties.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Common
{
    public sealed record CoreAddressDto : AddressDto
    {
        #region Properties

        /// <summary>
        /// Each text value below is followed by Enabled and Required flags with the same prefix;
        /// nothing here enforces any relation between a value and its flags.
        /// </summary>
        public string VatNumber { get; set; }

        public bool VatNumberEnabled { get; set; }

        public bool VatNumberRequired { get; set; }

        public string RegistrationNumber { get; set; }

        public bool RegistrationNumberEnabled { get; set; }

        public bool RegistrationNumberRequired { get; set; }

        public string StreetNumber { get; set; }

        public bool StreetNumberEnabled { get; set; }

        public bool StreetNumberRequired { get; set; }

        public string Building { get; set; }

        public bool BuildingEnabled { get; set; }

        public bool BuildingRequired { get; set; }

        public string Entrance { get; set; }

        public bool EntranceEnabled { get; set; }

        public bool EntranceRequired { get; set; }

        public string Apartment { get; set; }

        public bool ApartmentEnabled { get; set; }

        public bool ApartmentRequired { get; set; }

        /// <summary>
        /// These are nullable, so an unset ID stays distinct from zero.
        /// </summary>
        public int? CityId { get; set; }

        public int? StreetId { get; set; }

        
        /// <summary>
        /// Record equality compares these lists by reference, so two instances holding separate but
        /// identical lists are not equal.
        /// </summary>
        public IList<SelectListItemDto> AvailableCities { get; set; }

        public IList<SelectListItemDto> AvailableStreets { get; set; }


        public bool UseCityCatalog { get; set; }
        public bool ForceCityCatalog { get; set; }
        public bool UseStreetCatalog { get; set; }
        public bool ForceStreetCatalog { get; set; }
        public bool UseZipPostalCodeCatalogEvent { get; set; }
        public bool UseZipPostalCodeCatalogButton { get; set; }
        public bool UseLoadCompanyDataButton { get; set; }

        public bool IsCompany { get; set; }
        #endregion
    }
}
