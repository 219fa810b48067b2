/*
 * Full details of one order: number, creation time, status, which actions are allowed, payment and
 * shipping methods, both addresses, the totals and the line items. Status arrives twice, as text
 * in OrderStatus and as the OrderStatus enum in OrderStatusEnum. Each money figure likewise comes
 * as a string and a decimal, for example OrderTotal and OrderTotalValue.
 */
using System;
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Domain.Orders;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Orders
{
    public sealed record OrderDetailsDto : EntityModelDto
    {
        public string CustomOrderNumber { get; set; }
        public DateTime CreatedOn { get; set; }
        public string OrderStatus { get; set; }
        public OrderStatus OrderStatusEnum { get; set; }
        public bool IsReOrderAllowed { get; set; }
        public bool IsReturnRequestAllowed { get; set; }
        public bool CanRePostProcessPayment { get; set; }
        public bool CanDownloadInvoice { get; set; }
        public bool ShowCancelButton { get; set; }
        public string PaymentMethod { get; set; }
        public string PaymentMethodStatus { get; set; }
        public string ShippingMethod { get; set; }
        public bool PickupInStore { get; set; }
        public AddressDto BillingAddress { get; set; }
        public AddressDto ShippingAddress { get; set; }
        public string OrderSubtotal { get; set; }
        public decimal OrderSubtotalValue { get; set; }
        public string OrderShipping { get; set; }
        public decimal OrderShippingValue { get; set; }
        public string OrderTotalDiscount { get; set; }
        public decimal OrderTotalDiscountValue { get; set; }
        public int RedeemedRewardPoints { get; set; }
        public string RedeemedRewardPointsAmount { get; set; }
        public decimal RedeemedRewardPointsAmountValue { get; set; }
        public string OrderTotal { get; set; }
        public decimal OrderTotalValue { get; set; }
        /// <summary>
        /// Line items as OrderItemDto records, each with its own quantity and prices.
        /// </summary>
        public List<OrderItemDto> Items { get; set; }
    }
}
