/*
 * Gives a shipment's tracking number and two dates. Either date may be null, and callers must
 * handle that.
 */
using System;

namespace DalvoZo.Core.Models.Orders;

public sealed class ShipmentBriefModel : BaseModelWithId
{
    public string TrackingNumber { get; set; }
    public DateTime? ShippedDate { get; set; }
    public DateTime? DeliveryDate { get; set; }
}
