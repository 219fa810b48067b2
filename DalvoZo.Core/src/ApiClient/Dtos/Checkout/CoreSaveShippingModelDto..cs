/*
 * Holds the shipping-step address; the constructor pre-fills an empty address instead of null.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout;

using DalvoZo.Core.ApiClient.Dtos.Common;

public sealed record CoreSaveShippingModelDto : ModelDto
{
    public CoreAddressDto NewAddress { get; set; }

    public CoreSaveShippingModelDto()
    {
        NewAddress = new CoreAddressDto();
    }
}
