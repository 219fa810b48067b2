/*
 * Wraps the partner endpoints of the remote API. Each method builds the request pieces (an
 * endpoint constant, an HTTP method, and optional query parameters or a body) and hands them to
 * the inherited RequestAsync. It then returns the status code and the deserialized DTO as a tuple.
 * Any exception thrown while building or sending the request is caught and turned into
 * ApiDefaults.ClientExceptionStatusCode with a null DTO, so callers check the status code instead
 * of catching exceptions.
 */
namespace DalvoZo.Core.ApiClient.Services.Partners
{
    using DalvoZo.Core.ApiClient.Dtos.Partner;
    using RestSharp;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading.Tasks;
    using DalvoZo.Core.ApiClient.Services.Account;

    public sealed class PartnerApiService : BaseApiService, IPartnerApiService
    {
        /// <summary>
        /// The account service is only forwarded to the base class, and this class keeps no state
        /// of its own.
        /// </summary>
        public PartnerApiService(IAccountApiService accountApiService)
            : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode, PartnerLandingModelDto)> GetLandingAsync()
        {
            try
            {
                var response = await RequestAsync<PartnerLandingModelDto>(ApiDefaults.PartnerLandingEndpoint, Method.Get);
                var (responseStatusCode, partnerLandingModelDto) = response;
                return (responseStatusCode, partnerLandingModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, PartnerDetailsModelDto)> GetPartnerDetailsAsync(int partnerId)
        {
            try
            {
                // The partner id travels as the query parameter "id", so partnerId 7 is sent as
                // id=7.
                var queryParams = new List<QueryParameter>
                {
                    new QueryParameter("id", partnerId.ToString())
                };
                var response = await RequestAsync<PartnerDetailsModelDto>(ApiDefaults.PartnerDetailsEndpoint, Method.Get, queryParameters: queryParams);
                var (responseStatusCode, partnerDetailsModelDto) = response;
                return (responseStatusCode, partnerDetailsModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, PartnerDetailsModelDto)> ApplyAsync(PartnerApplyModelDto partnerApplyModelDto)
        {
            try
            {
                // The apply model is sent as the POST body, and the reply is read as partner
                // details, the same DTO type that GetPartnerDetailsAsync returns.
                var response = await RequestAsync<PartnerDetailsModelDto>(ApiDefaults.PartnerApplyEndpoint, Method.Post, partnerApplyModelDto);
                var (responseStatusCode, partnerDetailsModelDto) = response;
                return (responseStatusCode, partnerDetailsModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
