/*
 * Describes the price a product gets under a subscription level, giving the old and adjusted
 * prices both as text and as decimals, plus an active flag.
 */
#nullable enable

namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record SubscriptionBenefitsDto : ModelDto
    {
        public string? SubscriptionLevelName { get; set; }

        public string? ProductSeName { get; set; }

        public string? OldPrice { get; set; }

        /// <summary>
        /// Nothing in this record keeps this value and the OldPrice text consistent.
        /// </summary>
        public decimal OldPriceValue { get; set; }

        public string? AdjustedPrice { get; set; }

        public decimal AdjustedPriceValue { get; set; }

        public bool IsActive { get; set; }
    }
}
