/*
 * Tracking event kinds, written to JSON by name; implicit values run 0 to 6 in declaration order.
 */
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Domain.Tracking
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ApiConversionsEventType
    {
        AddToCart,
        Registered,
        Contact,
        ViewContent,
        Purchase,
        InitiateCheckout,
        SearchEvent
    }
}
