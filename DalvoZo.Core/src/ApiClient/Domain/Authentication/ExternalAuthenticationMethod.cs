/*
 * Names external sign-in providers, written to JSON by member name rather than number.
 */
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Domain.Authentication
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ExternalAuthenticationMethod
    {
        Facebook,
        Google,
        Apple
    }
}
