/*
 * Asks the outside ipify service for the caller's public IP address by reusing the base request
 * helper with ApiDefaults.IpifyApiUrl as a custom base URL. The endpoint path is empty and an
 * empty authentication token is passed explicitly. The format=json query asks for a body that can
 * map onto PublicIpAddressDto.
 */
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Common
{
    public sealed class IpifyApiService : BaseApiService,
                                          IIpifyApiService
    {
        public IpifyApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        #region Methods

        public async Task<(HttpStatusCode code, PublicIpAddressDto response)> GetCurrentPublicIpAddressAsync()
        {
            try
            {
                return await RequestAsync<PublicIpAddressDto>(string.Empty, Method.Get, queryParameters: new List<QueryParameter>{
                new QueryParameter("format", "json", encode: true)
            }, authenticationToken: string.Empty, customBaseUrl: ApiDefaults.IpifyApiUrl);
            }
            catch
            {
                // A failure of any kind, including a network error to the outside service, comes
                // back as the client-exception code with a null DTO.
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        #endregion
    }
}
