/*
 * Pickup options at checkout: the pickup points, plus flags for whether store pickup is allowed
 * and whether it is the only choice.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CheckoutPickupPointsModelDto : ModelDto
    {
        public List<PickupPointDto> PickupPoints { get; set; }
        public bool AllowPickupInStore { get; set; }
        public bool PickupInStoreOnly { get; set; }
    }
}
