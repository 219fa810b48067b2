/*
 * One tracking event: its ApiConversionsEventType, extra data as a string, and the app and device
 * data.
 */
using DalvoZo.Core.ApiClient.Domain.Tracking;

namespace DalvoZo.Core.ApiClient.Dtos.Tracking
{
    public sealed record ConversionsApiDto : BaseDto
    {
        public ApiConversionsEventType EventType { get; set; }
        public string AdditionalData { get; set; }
        public AppDataDto AppData { get; set; }
    }
}
