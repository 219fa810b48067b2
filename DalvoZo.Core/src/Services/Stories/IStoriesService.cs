/*
 * Reads the stories and, through a separate call, their display frequency as a double.
 */
using System.Threading.Tasks;
using DalvoZo.Core.Models.Stories;

namespace DalvoZo.Core.Services.Stories
{
    public interface IStoriesService
    {
        Task<StoriesModel> GetStoriesAsync();
        Task<double> GetStoriesDisplayFrequencyAsync();
    }
}
