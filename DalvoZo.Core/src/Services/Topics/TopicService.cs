/*
 * Loads one topic's details by id and maps them to a TopicModel. On Unauthorized it logs the user
 * out and returns null. Any other non-OK status, or an OK with no body, throws a CustomException
 * with the generic message.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Services.Common;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Topics;
using DalvoZo.Core.Services.Account;

namespace DalvoZo.Core.Services.Topics
{
    public sealed class TopicService : ITopicService
    {
        private readonly IAccountService accountService;
        private readonly ITopicApiService topicApiService;

        public TopicService(
            IAccountService accountService,
            ITopicApiService topicApiService)
        {
            this.accountService = accountService;
            this.topicApiService = topicApiService;
        }

        public async Task<TopicModel> GetTopicDetailsAsync(int topicId)
        {
            var (status, topic) = await this.topicApiService.GetTopicDetailsAsync(topicId);
            if(status == HttpStatusCode.Unauthorized)
            {
                await this.accountService.LogoutAsync();
                // This is the only path that returns null; every other failure throws.
                return null;
            }

            if(status != HttpStatusCode.OK || topic == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return App.Mapper.Map<TopicModel>(topic);
        }
    }
}
