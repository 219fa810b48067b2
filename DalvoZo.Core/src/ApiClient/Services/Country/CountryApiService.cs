/*
 * Looks up address data step by step: state/provinces by country, then cities by state, streets by
 * city and postal codes by street, plus a company lookup by VAT number. Most calls format their
 * ids and flags into an ApiDefaults endpoint template and return the status code with the parsed
 * list. Every exception becomes ApiDefaults.ClientExceptionStatusCode with null. Only the company
 * lookup reads the raw response and deserializes it itself.
 */
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Dtos.Country;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Country
{
    public sealed class CountryApiService : BaseApiService,
                                            ICountryApiService
    {
        public CountryApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        #region Methods

        public async Task<(HttpStatusCode code, List<StateProvinceModelDto> response)> GetStateProvincesByCountryId(int countryId, bool addSelectStateItem)
        {
            try
            {
                // Unlike the city and street lookups, this flag goes as a query parameter.
                // Interpolating a bool yields "True" or "False".
                return await RequestAsync<List<StateProvinceModelDto>>(string.Format(ApiDefaults.GetStateProvincesByCountryIdEndpoint, countryId), Method.Get, queryParameters: new List<QueryParameter>
            {
                new QueryParameter("addSelectStateItem", $"{addSelectStateItem}", encode: true)
            });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, List<StateProvinceModelDto> response)> GetCitiesByStateProvinceIdAsync(string stateProvinceId, bool addSelectCityItem, bool resultsOnly)
        {
            try
            {
                // Both booleans are formatted straight into the path template as True or False.
                // City results reuse StateProvinceModelDto.
                return await RequestAsync<List<StateProvinceModelDto>>(string.Format(ApiDefaults.GetCitiesByStateProvinceEndpoint, stateProvinceId, addSelectCityItem, resultsOnly), Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, List<StateProvinceModelDto> response)> GetStreetsByCityIdAsync(string cityId, bool addSelectStreetItem, bool resultsOnly)
        {
            try
            {
                // Works the same way as the city lookup, one level down, and street results also
                // reuse StateProvinceModelDto.
                return await RequestAsync<List<StateProvinceModelDto>>(string.Format(ApiDefaults.GetStreetsByCityIdEndpoint, cityId, addSelectStreetItem, resultsOnly), Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, List<ZipPostalCodeModelDto> response)> GetZipPostalCodesByStreetAsync(string streetId, string streetNumber)
        {
            try
            {
                // streetNumber is inserted as given, and string.Format renders a null streetNumber
                // as an empty string.
                return await RequestAsync<List<ZipPostalCodeModelDto>>(string.Format(ApiDefaults.GetZipPostalCodeByStreetIdEndpoint, streetId, streetNumber), Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, CompanyDetailsDto response)> GetCompanyDetails(string vatNumber)
        {
            try
            {
                // The full response is requested so the body can be parsed here with
                // System.Text.Json.
                var response = await RequestWithFullResponseAsync(string.Format(ApiDefaults.GetCompanyDetailsEndpoint, vatNumber), Method.Get);

                // A null Content gives a null DTO but keeps the real status code. An empty or
                // malformed body makes Deserialize throw, and the catch maps that to the
                // client-exception code. Property matching uses the default, case-sensitive
                // options.
                return (
                    response.StatusCode,
                    response.Content is not null ? JsonSerializer.Deserialize<CompanyDetailsDto>(response.Content) : null
                    );
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        #endregion
    }
}
