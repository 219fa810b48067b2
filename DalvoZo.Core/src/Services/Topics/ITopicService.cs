/*
 * Fetches the details of one topic, as a TopicModel, by its id.
 */
using System.Threading.Tasks;
using DalvoZo.Core.Models.Topics;

namespace DalvoZo.Core.Services.Topics
{
    public interface ITopicService
    {
        Task<TopicModel> GetTopicDetailsAsync(int topicId);
    }
}
