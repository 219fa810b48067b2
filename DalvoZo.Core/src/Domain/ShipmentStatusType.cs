/*
 * Lists the shipment statuses from placed through delivered, with Canceled last.
 */
namespace DalvoZo.Core.Domain
{
    public enum ShipmentStatusType
    {
        OrderPlaced,
        PickedUp,
        Warehouse,
        Transit,
        Delivered,
        Canceled,
    }
}
