/*
 * All shipments of an order, as IOrderService.GetOrderShipmentsAsync returns them.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Sundries;

public sealed class ShipmentTrackerModel : SimpleModel
{
    public IList<ShipmentDetailsModel> ShipmentDetails { get; set; }
}
