/*
 * Wraps three calls to the app's own API: setting the language, sending the contact form and
 * reading the server's UTC time. Each call goes through the RequestAsync helper inherited from
 * BaseApiService and returns the status code together with the typed body. Any exception is caught
 * and turned into ApiDefaults.ClientExceptionStatusCode with no body, so callers branch on the
 * code instead of catching.
 */
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Common
{
    public sealed class CommonApiService : BaseApiService,
                                           ICommonApiService
    {
        public CommonApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        #region Methods

        public async Task<(HttpStatusCode code, object response)> SetLanguageAsync(int languageId)
        {
            try
            {
                // The language id fills the endpoint template's placeholder. The returnUrl query
                // value "/" is sent with encoding on, and the reply body is read only as a plain
                // object.
                return await RequestAsync<object>(string.Format(ApiDefaults.SetLanguageEndpoint, languageId), Method.Post, queryParameters: new List<QueryParameter>
            {
                new QueryParameter("returnUrl", "/", encode: true)
            });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, ContactUsModelDto response)> ContactUsSendAsync(ContactUsModelDto model)
        {
            try
            {
                // The model is sent as the request body, and the reply is read back as the same
                // DTO type.
                return await RequestAsync<ContactUsModelDto>(ApiDefaults.ContactUsSendEndpoint, Method.Post, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, string response)> GetServerTimeUtcStringAsync()
        {
            try
            {
                return await RequestAsync<string>(ApiDefaults.GetServerTimeUtcEndpoint, Method.Get);
            }
            catch
            {
                // For the string result, default is null, which matches the other methods' failure
                // tuples.
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }

        #endregion
    }
}
