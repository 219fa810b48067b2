/*
 * Looks up a URL record by slug with one GET request through the shared base service, turning any
 * thrown exception into the client-exception status with no record.
 */
namespace DalvoZo.Core.ApiClient.Services.UrlRecord
{
    using DalvoZo.Core.ApiClient.Dtos.UrlRecord;
    using DalvoZo.Core.ApiClient.Services.Account;
    using RestSharp;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading.Tasks;
    using ApiDefaults = DalvoZo.Core.ApiClient.ApiDefaults;

    public sealed class UrlRecordApiService : BaseApiService, IUrlRecordApiService
    {
        public UrlRecordApiService(IAccountApiService accountApiService)
            : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode, UrlRecordDto)> GetUrlRecordBySlugAsync(string slug)
        {
            try
            {
                // The third argument has RestSharp URL-encode the slug in the query string.
                return await this.RequestAsync<UrlRecordDto>(ApiDefaults.GetUrlRecordBySlugEndpoint, Method.Get, queryParameters: new List<QueryParameter>
                {
                    new QueryParameter("slug", slug, true)
                });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
