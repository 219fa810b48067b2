/*
 * Summary of one order for order lists. It holds the id, custom number, creation time, status as
 * text and as the enum, total as text and decimal, and whether a return request is allowed.
 */
using System;
using DalvoZo.Core.ApiClient.Domain.Orders;

namespace DalvoZo.Core.ApiClient.Dtos.Orders
{
    public sealed record OrderDto : EntityModelDto
    {
        public string CustomOrderNumber { get; set; }
        public DateTime CreatedOn { get; set; }
        public string OrderStatus { get; set; }
        public OrderStatus OrderStatusEnum { get; set; }
        public string OrderTotal { get; set; }
        public decimal OrderTotalValue { get; set; }
        public bool IsReturnRequestAllowed { get; set; }
    }
}
