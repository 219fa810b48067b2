/*
 * Virtual or physical gift card, written to JSON by member name.
 */
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Domain.Product
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum GiftCardType
    {
        Virtual = 0,
        Physical = 1
    }
}
