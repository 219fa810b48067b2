using System;
using System.Collections.Generic;
using DalvoZo.Core.Domain;

namespace DalvoZo.Core.ApiClient.Dtos.Sundries;

public record ShipmentDetailsDto : EntityModelDto
{
    public ShipmentDetailsDto()
    {
        // SortedDictionary enumerates status groups in ascending ShipmentStatusType order, not
        // arrival order. Add throws on a repeated status, so append events to that status's
        // existing list.
        ShipmentEvents = new SortedDictionary<ShipmentStatusType, IList<ShipmentStatusEventDto>>();
        Items = new List<OrderItemDto>();
    }

    /// <summary>
    /// Gets or sets the tracking number
    /// </summary>
    public string TrackingNumber { get; set; }

    /// <summary>
    /// Gets or sets the URL for the tracking number
    /// </summary>
    public string TrackingNumberUrl { get; set; }

    /// <summary>
    /// Gets or sets the shipped date
    /// </summary>
    public DateTime? ShippedDate { get; set; }

    /// <summary>
    /// Gets or sets the delivery date
    /// </summary>
    public DateTime? DeliveryDate { get; set; }

    /// <summary>
    /// Gets or sets the shipment events
    /// </summary>
    public IDictionary<ShipmentStatusType, IList<ShipmentStatusEventDto>> ShipmentEvents { get; set; }

    /// <summary>
    /// Gets or sets the order items
    /// </summary>
    public IList<OrderItemDto> Items { get; set; }
}
