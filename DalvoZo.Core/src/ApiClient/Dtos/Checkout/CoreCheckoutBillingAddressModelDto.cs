/*
 * Carries the checkout billing-address step as JSON, pairing an optional saved address id with a
 * form flag, an address and the selectable saved addresses.
 */
using DalvoZo.Core.ApiClient.Dtos.Common;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CoreCheckoutBillingAddressModelDto : ModelDto
    {
        /// <summary>
        /// Nullable, so it is null when no saved address id is present.
        /// </summary>
        [JsonPropertyName("billingAddressId")]
        public int? BillingAddressId { get; set; }

        [JsonPropertyName("displayForm")]
        public bool DisplayForm { get; set; }

        [JsonPropertyName("address")]
        public CoreAddressDto Address { get; set; }

        [JsonPropertyName("availableAddresses")]
        public IList<SelectListItemDto> AvailableAddresses { get; set; }
    }
}
