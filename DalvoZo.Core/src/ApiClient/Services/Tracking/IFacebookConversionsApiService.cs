/*
 * Declares one call that sends a conversion event DTO and returns the status code and string body.
 */
using DalvoZo.Core.ApiClient.Dtos.Tracking;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Tracking
{
    public interface IFacebookConversionsApiService
    {
        Task<(HttpStatusCode, string)> SendEventAsync(ConversionsApiDto conversionsApiDto);
    }
}
