/*
 * Carries the checkout confirmation step as JSON: display flags for the client, the cart items and
 * checkout attributes being confirmed, any warnings, and the order totals.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CoreCheckoutConfirmModelDto : ModelDto
    {
        [JsonPropertyName("showOrderSummary")]
        public bool ShowOrderSummary { get; set; }

        [JsonPropertyName("showCheckoutAttributes")]
        public bool ShowCheckoutAttributes { get; set; }

        [JsonPropertyName("refreshCheckoutAttribute")]
        public bool RefreshCheckoutAttribute { get; set; }

        [JsonPropertyName("onePageCheckoutEnabled")]
        public bool OnePageCheckoutEnabled { get; set; }

        [JsonPropertyName("showSku")]
        public bool ShowSku { get; set; }

        [JsonPropertyName("showProductImages")]
        public bool ShowProductImages { get; set; }

        [JsonPropertyName("showVendorName")]
        public bool ShowVendorName { get; set; }

        [JsonPropertyName("displayTaxShippingInfo")]
        public bool DisplayTaxShippingInfo { get; set; }

        /// <summary>
        /// Qualified relative to the enclosing DalvoZo.Core.ApiClient namespace, so no ShoppingCart
        /// using directive is needed.
        /// </summary>
        [JsonPropertyName("items")]
        public List<Dtos.ShoppingCart.ShoppingCartItemModelDto> Items { get; set; }

        [JsonPropertyName("checkoutAttributes")]
        public List<Dtos.ShoppingCart.CheckoutAttributeModelDto> CheckoutAttributes { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null when the JSON omits "warnings"; the same holds for
        /// Items and CheckoutAttributes.
        /// </summary>
        [JsonPropertyName("warnings")]
        public List<string> Warnings { get; set; }

        [JsonPropertyName("totals")]
        public CoreOrderTotalsModelDto Totals { get; set; }
    }
}
