using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    /// <summary>
    /// A successful checkout response that contains information about the completion of the checkout
    /// </summary>
    public sealed record CompletedResponse : CheckoutRedirectResponse
    {
        /// <summary>
        /// Stays null when the response carries no "model" key.
        /// </summary>
        [JsonPropertyName("model")]
        public CheckoutCompletedModelDto Model { get; set; }
    }
}
