/*
 * Picture or content slider kinds, written to JSON by name, valued 1 and 5.
 */
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Domain.SevenSpikes
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AnywhereSliderType
    {
        Picture = 1,
        Content = 5
    }
}
