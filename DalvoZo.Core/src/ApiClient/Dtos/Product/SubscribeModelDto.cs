/*
 * Membership subscription form: the chosen level id, billing address id, an address model, and the
 * available addresses as select options.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record SubscribeModelDto : ModelDto
    {
        public int SubscriptionLevelId { get; set; }
        public int BillingAddressId { get; set; }
        public CoreAddressDto Address { get; set; }
        public List<SelectListItemDto> AvailableAddresses { get; set; }
    }
}
