/*
 * Declares one call fetching a topic's details by integer id, returned with the HTTP status.
 */
using DalvoZo.Core.ApiClient.Dtos.Topics;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Common
{
    public interface ITopicApiService
    {
        Task<(HttpStatusCode code, TopicModelDto response)> GetTopicDetailsAsync(int topicId);
    }
}
