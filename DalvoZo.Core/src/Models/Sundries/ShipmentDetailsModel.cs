/*
 * One shipment of an order: its tracking number and url, shipped and delivery dates (either may be
 * null), events grouped by status type, and the order items it holds.
 */
using DalvoZo.Core.Domain;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Sundries;

public sealed class ShipmentDetailsModel : BaseModelWithId
{
    public string TrackingNumber { get; set; }
    public string TrackingNumberUrl { get; set; }
    public DateTime? ShippedDate { get; set; }
    public DateTime? DeliveryDate { get; set; }
    public IDictionary<ShipmentStatusType, IList<ShipmentStatusEventModel>> ShipmentEvents { get; set; }
    public IList<OrderItemModel> Items { get; set; }

    private ObservableRangeCollection<ShipmentStatusEventModel> events;
    /// <summary>
    /// Events is the only property that notifies when it is set, so replacing the whole collection
    /// updates bindings.
    /// </summary>
    public ObservableRangeCollection<ShipmentStatusEventModel> Events { get => events; set { events = value; OnPropertyChanged(nameof(Events)); } }
}
