/*
 * Holds the shipping methods offered, as a plain List that raises no change events.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreSelectShippingMethodModel : SimpleModel
{
    public List<CoreShippingMethodModel> AvailableShippingMethods { get; set; }
}
