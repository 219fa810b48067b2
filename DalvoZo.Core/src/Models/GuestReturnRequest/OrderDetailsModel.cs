/*
 * An order as seen in a guest return request. It holds the number, total, status as an enum and as
 * text, payment and shipping status, creation date, a pickup flag and three addresses.
 */
using DalvoZo.Core.ApiClient.Domain.Orders;
using DalvoZo.Core.Models.Address;
using System;

namespace DalvoZo.Core.Models.GuestReturnRequest;

public sealed class OrderDetailsModel : BaseModelWithId
{
    public string CustomOrderNumber { get; set; }
    public string OrderTotal { get; set; }
    /// <summary>
    /// OrderStatusEnum and the OrderStatus string are set separately, and this class derives
    /// neither one from the other.
    /// </summary>
    public OrderStatus OrderStatusEnum { get; set; }
    public string OrderStatus { get; set; }
    public string PaymentStatus { get; set; }
    public string ShippingStatus { get; set; }
    public DateTime CreatedOn { get; set; }
    public bool PickupInStore { get; set; }
    public CoreAddressModel BillingAddress { get; set; }
    public CoreAddressModel ShippingAddress { get; set; }
    public CoreAddressModel PickupAddress { get; set; }
}
