/*
 * Declares address lookups that narrow level by level: states or provinces by country id, cities
 * by state or province id, streets by city id, postal codes by street id and number.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Country;

namespace DalvoZo.Core.ApiClient.Services.Country
{
    public interface ICountryApiService
    {
        Task<(HttpStatusCode code, List<StateProvinceModelDto> response)> GetStateProvincesByCountryId(int countryId,
            bool addSelectStateItem);

        /// <summary>
        /// Below country, ids are strings, and cities and streets reuse the StateProvinceModelDto
        /// shape.
        /// </summary>
        Task<(HttpStatusCode code, List<StateProvinceModelDto> response)> GetCitiesByStateProvinceIdAsync(
            string stateProvinceId, bool addSelectCityItem, bool resultsOnly);

        Task<(HttpStatusCode code, List<StateProvinceModelDto> response)> GetStreetsByCityIdAsync(string cityId,
            bool addSelectStreetItem,
            bool resultsOnly);

        Task<(HttpStatusCode code, List<ZipPostalCodeModelDto> response)>
            GetZipPostalCodesByStreetAsync(string streetId, string streetNumber);

        /// <summary>
        /// Company details are looked up by VAT number.
        /// </summary>
        Task<(HttpStatusCode code, CompanyDetailsDto response)> GetCompanyDetails(string vatNumber);
    }
}
