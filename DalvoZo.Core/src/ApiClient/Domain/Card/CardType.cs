/*
 * Card brands written to JSON by name; the explicit numbers skip values and are not in declaration
 * order.
 */
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Domain.Card
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CardType
    {
        Other = 0,
        AmericanExpress = 3,
        Visa = 4,
        Mastercard = 9,
        Discover = 6
    }
}
