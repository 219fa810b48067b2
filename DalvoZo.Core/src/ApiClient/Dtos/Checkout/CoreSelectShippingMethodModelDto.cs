/*
 * Describes the shipping step: chosen method names plus the offered methods.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout;

using System.Collections.Generic;

public sealed record CoreSelectShippingMethodModelDto : ModelDto
{
    public CoreSelectShippingMethodModelDto()
    {
        // Starts empty rather than null, so new instances can be enumerated at once.
        AvailableShippingMethods = new List<CoreShippingMethodModelDto>();
    }

    public string ShippingMethodName { get; set; }

    public string ShippingMethodSystemName { get; set; }

    //shipping methods
    public IList<CoreShippingMethodModelDto> AvailableShippingMethods { get; set; }
}
