/*
 * Fetches one topic's details by id through the inherited request helper. A thrown exception is
 * not allowed to propagate; it is reported as ApiDefaults.ClientExceptionStatusCode with a null
 * model.
 */
using DalvoZo.Core.ApiClient.Dtos.Topics;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Common
{
    public sealed class TopicApiService : BaseApiService,
                                          ITopicApiService
    {
        public TopicApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        #region Methods

        public async Task<(HttpStatusCode code, TopicModelDto response)> GetTopicDetailsAsync(int topicId)
        {
            try
            {
                // The topic id is formatted into the endpoint template's single placeholder before
                // the GET is sent.
                return await RequestAsync<TopicModelDto>(string.Format(ApiDefaults.GetTopicDetailsEndpoint, topicId), Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        #endregion
    }
}
