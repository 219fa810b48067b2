/*
 * Describes one order: its number, total, payment and shipping status text, creation time, pickup
 * flag and up to three nullable addresses.
 */
using System;
using DalvoZo.Core.ApiClient.Domain.Orders;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.GuestReturnRequest
{
    public sealed record OrderDetailsModelDto : EntityModelDto
    {
        public string? CustomOrderNumber { get; set; } // String
        public string? OrderTotal { get; set; } // String
        /// <summary>
        /// The name OrderStatus is taken by the string property below, so the enum value is exposed
        /// as OrderStatusEnum.
        /// </summary>
        public OrderStatus OrderStatusEnum { get; set; } // OrderStatus
        public string? OrderStatus { get; set; } // String
        public string? PaymentStatus { get; set; } // String
        public string? ShippingStatus { get; set; } // String
        public DateTime CreatedOn { get; set; }
        public bool PickupInStore { get; set; } // Boolean
        public CoreAddressDto? BillingAddress { get; set; } // CoreAddressDto
        public CoreAddressDto? ShippingAddress { get; set; } // CoreAddressDto
        public CoreAddressDto? PickupAddress { get; set; } // CoreAddressDto
    }
}
