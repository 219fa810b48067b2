/*
 * Simple or grouped product, written to JSON by name; neither member is zero.
 */
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Domain.Product
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ProductType
    {
        SimpleProduct = 5,
        GroupedProduct = 10
    }
}
