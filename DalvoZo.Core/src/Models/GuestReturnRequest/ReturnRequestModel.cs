/*
 * Holds what a return request form shows and sends: the chosen reason and action, comments, bank
 * details, the order with its items, the available reasons, actions and banks, a pickup address,
 * and two notifying courier options.
 */
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.Models.SpecificationAtributes;
using System.Collections.Generic;

namespace DalvoZo.Core.Models.GuestReturnRequest;

public sealed class ReturnRequestModel : SimpleModel
{
    public int ReturnRequestReasonId { get; set; }
    public string ReturnRequestReason { get; set; }
    public int ReturnRequestActionId { get; set; }
    public string Comments { get; set; }
    public string Bank { get; set; }
    public string BankAccount { get; set; }
    public bool EnableShipping { get; set; }
    /// <summary>
    /// A list of action ids, kept as ints so that ReturnRequestActionId can be tested against it
    /// directly. For example, Contains(3) on [1, 3] is true.
    /// </summary>
    public IList<int> BankRequiredForReturnRequestActionIds { get; set; }
    public OrderDetailsModel OrderDetails { get; set; }
    public IList<OrderItemModel> OrderItems { get; set; }
    public IList<ReturnRequestReasonModel> AvailableReturnReasons { get; set; }
    public IList<ReturnRequestActionModel> AvailableReturnActions { get; set; }
    public IList<SelectListItem> AvailableBanks { get; set; }
    public CoreAddressModel PickupAddress { get; set; }

    /// <summary>
    /// RequestCourier and UseShippingAddress notify bindings on every set, even when the new value
    /// equals the old one. The other properties of this class raise no notification.
    /// </summary>
    private bool requestCourier;
    public bool RequestCourier { get => requestCourier; set { requestCourier = value; OnPropertyChanged(nameof(RequestCourier)); } }

    private bool useShippingAddress;
    public bool UseShippingAddress { get => useShippingAddress; set { useShippingAddress = value; OnPropertyChanged(nameof(UseShippingAddress)); } }
}
