/*
 * Holds checkout shipping-address data: saved addresses in two separate lists, a form for a new
 * address with its preselection flag, and pickup-in-store settings with their pickup points.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CheckoutShippingAddressModelDto : ModelDto
    {
        public IList<AddressDto> ExistingAddresses { get; set; }

        public IList<AddressDto> InvalidExistingAddresses { get; set; }

        public AddressDto ShippingNewAddress { get; set; }

        public bool NewAddressPreselected { get; set; }

        public bool DisplayPickupInStore { get; set; }

        public CheckoutPickupPointsModelDto PickupPointsModel { get; set; }
    }
}
