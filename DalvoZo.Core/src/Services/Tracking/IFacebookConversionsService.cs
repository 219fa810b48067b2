/*
 * Sends one conversions event of the given type, with optional extra data as a string.
 */
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Tracking;

namespace DalvoZo.Core.Services.Tracking
{
    public interface IFacebookConversionsService
    {
        Task TrackEventAsync(ApiConversionsEventType eventType, string additionalData = null);
    }
}
