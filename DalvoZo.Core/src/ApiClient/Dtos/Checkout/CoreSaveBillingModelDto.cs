/*
 * Carries billing-step checkout data as a mutable record deriving from ModelDto.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout;

using DalvoZo.Core.ApiClient.Dtos.Common;

public sealed record CoreSaveBillingModelDto : ModelDto
{
    /// <summary>
    /// Nullable, so readers must handle a missing address.
    /// </summary>
    public CoreAddressDto? Billing { get; set; }

    public int BillingAddressId { get; set; }

    public bool PickupInStoreSelected { get; set; }

    public bool BillToDifferentAddress { get; set; }

    public bool ShippingRequired { get; set; }
}
