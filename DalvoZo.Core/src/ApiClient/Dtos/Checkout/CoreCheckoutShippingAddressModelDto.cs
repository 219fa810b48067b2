/*
 * Holds the shipping-address step of checkout as a record: pickup and shipping flags, the chosen
 * address id or pickup point, a count of invalid addresses, warnings, a new address and the lists
 * to choose from. The PrintMembers override shapes the record's generated ToString so that it adds
 * every property after whatever ModelDto prints.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CoreCheckoutShippingAddressModelDto : ModelDto
    {
        public bool ShippingRequired { get; set; }
        public bool BillToDifferentAddress { get; set; }

        public bool AllowPickupInStore { get; set; }
        public bool PickupInStoreOnly { get; set; }
        public bool PickupInStoreSelected { get; set; }
        /// <summary>
        /// Nullable; when it is null, the printer appends nothing after its label.
        /// </summary>
        public string? PickupPointId { get; set; }

        public int InvalidAddresses { get; set; }

        /// <summary>
        /// Gets or sets a current shipping address id
        /// </summary>
        public int? ShippingAddressId { get; set; }

        /// <summary>
        /// Get or sets if form should rendered on page
        /// </summary>
        public bool DisplayForm { get; set; }

        /// <summary>
        /// Gets or sets warnings
        /// </summary>
        public IList<string> Warnings { get; set; }

        /// <summary>
        /// Gets or sets a new address entity
        /// </summary>
        public CoreAddressDto? Address { get; set; }
        /// <summary>
        /// Nothing here creates this list, AvailablePickupPoints or Warnings, so each stays null
        /// until a caller assigns it.
        /// </summary>
        public IList<SelectListItemDto>? AvailableAddresses { get; set; }
        public IList<PickupPointDto> AvailablePickupPoints { get; set; }

        protected override bool PrintMembers(System.Text.StringBuilder builder)
        {
            // The base returns true only if it wrote members, so the separator is added only then
            // and the output never starts with a stray comma.
            if (base.PrintMembers(builder))
            {
                builder.Append(", ");
            }

            builder.Append("ShippingRequired = ");
            builder.Append(ShippingRequired.ToString());
            builder.Append(", BillToDifferentAddress = ");
            builder.Append(BillToDifferentAddress.ToString());
            builder.Append(", AllowPickupInStore = ");
            builder.Append(AllowPickupInStore.ToString());
            builder.Append(", PickupInStoreOnly = ");
            builder.Append(PickupInStoreOnly.ToString());
            builder.Append(", PickupInStoreSelected = ");
            builder.Append(PickupInStoreSelected.ToString());
            builder.Append(", PickupPointId = ");
            builder.Append(PickupPointId);
            builder.Append(", InvalidAddresses = ");
            builder.Append(InvalidAddresses.ToString());
            builder.Append(", ShippingAddressId = ");
            // A null id prints as an empty string, because ToString on an empty int? returns "".
            builder.Append(ShippingAddressId.ToString());
            builder.Append(", DisplayForm = ");
            builder.Append(DisplayForm.ToString());
            builder.Append(", Warnings = ");
            // Lists go through Append(object), which calls the list's own ToString, so a List
            // prints its type name rather than its items; a null list prints nothing.
            builder.Append(Warnings);
            builder.Append(", Address = ");
            builder.Append(Address);
            builder.Append(", AvailableAddresses = ");
            builder.Append(AvailableAddresses);
            builder.Append(", AvailablePickupPoints = ");
            builder.Append(AvailablePickupPoints);
            // Returning true makes the generated ToString put a space before its closing brace.
            return true;
        }
    }
}
