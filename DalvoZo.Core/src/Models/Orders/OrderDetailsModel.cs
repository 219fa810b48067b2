/*
 * A customer's order as shown on the order details view. It holds the number, date, status with
 * its color, flags for reorder, return, cancel, invoice and repeat payment, the payment method,
 * addresses, order lines and money totals.
 */
using DalvoZo.Core.Models.Products;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Orders;

public sealed class OrderDetailsModel : BaseModelWithId
{
    public string CustomOrderNumber { get; set; }
    public DateTime CreatedOn { get; set; }
    public string OrderStatus { get; set; }
    public Color OrderStatusColor { get; set; }
    public bool IsReOrderAllowed { get; set; }
    public bool IsReturnRequestAllowed { get; set; }
    public bool ShowCancelButton { get; set; }
    public bool CanDownloadInvoice { get; set; }
    public bool CanRePostProcessPayment { get; set; }
    public string PaymentMethod { get; set; }
    public string PaymentMethodStatus { get; set; }
    /// <summary>
    /// The OrderItemModel used below is not the GuestReturnRequest type of the same name, because
    /// that namespace is not imported here.
    /// </summary>
    public AddressModel BillingAddress { get; set; }
    public AddressModel ShippingAddress { get; set; }
    public List<OrderItemModel> Items { get; set; }
    /// <summary>
    /// Each money amount comes as display text plus a PriceModel, set separately. For example,
    /// OrderTotal and OrderTotalValue are two fields, and nothing keeps them matching.
    /// </summary>
    public string OrderSubtotal { get; set; }
    public PriceModel OrderSubtotalValue { get; set; }
    public string OrderShipping { get; set; }
    public PriceModel OrderShippingValue { get; set; }
    public string OrderTotalDiscount { get; set; }
    public PriceModel OrderTotalDiscountValue { get; set; }
    public string RedeemedRewardPointsAmount { get; set; }
    public PriceModel RedeemedRewardPointsAmountValue { get; set; }
    public string OrderTotal { get; set; }
    public PriceModel OrderTotalValue { get; set; }
}
