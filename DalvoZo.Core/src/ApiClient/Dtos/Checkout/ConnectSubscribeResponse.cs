using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    /// <summary>
    /// Success response for subscriptions
    /// </summary>
    public sealed record ConnectSubscribeResponse : BaseDto
    {
        /// <summary>
        /// The Newly created order ID
        /// </summary>
        [JsonPropertyName("orderId")]
        public int OrderId { get; set; }
    }
}
