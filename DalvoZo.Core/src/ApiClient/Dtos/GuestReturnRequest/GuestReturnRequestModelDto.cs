/*
 * Data records for a guest return request. ReturnRequestModelDto carries the chosen reason,
 * action, bank details and pickup address. It also carries the order's items and the reasons,
 * actions and banks to choose from, whose entries are the smaller records declared beside it.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.GuestReturnRequest;

public sealed record OrderItemModelDto : EntityModelDto
{
    public int ProductId { get; set; }
    public string ProductName { get; set; }
    public string ProductSeName { get; set; }
    public string AttributeInfo { get; set; }
    /// <summary>
    /// The price is kept as a string, so it holds text rather than a number to compute with.
    /// </summary>
    public string UnitPrice { get; set; }
    public int Quantity { get; set; }
}

public sealed record ReturnRequestActionModelDto : EntityModelDto
{
    public string Name { get; set; }
}

/// <summary>
/// Derives from ModelDto, unlike the item, action and reason records, which derive from
/// EntityModelDto.
/// </summary>
public sealed record ReturnRequestModelDto : ModelDto
{
    public bool RequestCourier { get; set; }
    public bool UseShippingAddress { get; set; }
    public int ReturnRequestReasonId { get; set; }
    public string ReturnRequestReason { get; set; }
    public int ReturnRequestActionId { get; set; }
    public string Comments { get; set; }
    public string Bank { get; set; }
    public string BankAccount { get; set; }
    public bool EnableShipping { get; set; }
    /// <summary>
    /// Holds int action ids, the same kind of value as ReturnRequestActionId.
    /// </summary>
    public IList<int> BankRequiredForReturnRequestActionIds { get; set; }
    public OrderDetailsModelDto OrderDetails { get; set; }
    public IList<OrderItemModelDto> OrderItems { get; set; }
    public IList<ReturnRequestReasonModelDto> AvailableReturnReasons { get; set; }
    public IList<ReturnRequestActionModelDto> AvailableReturnActions { get; set; }
    public IList<SelectListItemDto> AvailableBanks { get; set; }
    public CoreAddressDto PickupAddress { get; set; }
}

public sealed record ReturnRequestReasonModelDto : EntityModelDto
{
    public string Name { get; set; }
}
