/*
 * Posts a conversions event DTO as the request body and returns the status code with the response
 * content typed as a string. Any exception yields ApiDefaults.ClientExceptionStatusCode and a null
 * string.
 */
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.Tracking;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;

namespace DalvoZo.Core.ApiClient.Services.Tracking
{
    public sealed class FacebookConversionsApiService : BaseApiService, IFacebookConversionsApiService
    {
        public FacebookConversionsApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode, string)> SendEventAsync(
            ConversionsApiDto conversionsApiDto)
        {
            try
            {
                // The result type is string, so no DTO is involved and callers receive the content
                // as text.
                var (statusCode, content) = await RequestAsync<string>(
                    ApiDefaults.SendFacebookConversionsEventEndpoint,
                    Method.Post,
                    body: conversionsApiDto);

                return (statusCode, content);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }
    }
}
