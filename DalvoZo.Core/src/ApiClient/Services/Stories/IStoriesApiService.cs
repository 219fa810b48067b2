/*
 * Declares the story calls: all stories for a display aspect ratio, and the display frequency as a
 * double.
 */
using DalvoZo.Core.ApiClient.Dtos.Stories;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Stories
{
    public interface IStoriesApiService
    {
        Task<(HttpStatusCode, StoriesModelDto)> GetAllStoriesAsync(double aspectRatio);
        Task<(HttpStatusCode, double)> GetStoriesDisplayFrequencyAsync();
    }
}
