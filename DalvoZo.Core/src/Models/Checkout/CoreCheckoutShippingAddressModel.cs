/*
 * Holds shipping step state: whether shipping is needed, the pickup-in-store options, the chosen
 * address id or pickup point id, the address being edited, and the saved addresses and pickup
 * points to choose from. The id, requirement flags, pickup point id and Address do not notify; the
 * two toggles and both lists do.
 */
using DalvoZo.Core.Models.Address;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreCheckoutShippingAddressModel : SimpleModel
{
    public int? ShippingAddressId { get; set; }
    public bool ShippingRequired { get; set; }
    public bool AllowPickupInStore { get; set; }
    public bool PickupInStoreOnly { get; set; }
    /// <summary>
    /// PickupPointId is a string while ShippingAddressId is a nullable int, and nothing here clears
    /// one when the other is chosen.
    /// </summary>
    public string PickupPointId { get; set; }
    public CoreAddressModel Address { get; set; }

    private bool billToDifferentAddress;
    public bool BillToDifferentAddress { get => billToDifferentAddress; set { billToDifferentAddress = value; OnPropertyChanged(nameof(BillToDifferentAddress)); } }

    /// <summary>
    /// PickupInStoreSelected is independent of AllowPickupInStore and PickupInStoreOnly; the model
    /// accepts true even when pickup is not allowed.
    /// </summary>
    private bool pickupInStoreSelected;
    public bool PickupInStoreSelected { get => pickupInStoreSelected; set { pickupInStoreSelected = value; OnPropertyChanged(nameof(PickupInStoreSelected)); } }

    private ObservableRangeCollection<CoreSimpleDisplayAddress> availableAddresses;
    public ObservableRangeCollection<CoreSimpleDisplayAddress> AvailableAddresses { get => availableAddresses; set { availableAddresses = value; OnPropertyChanged(nameof(AvailableAddresses)); } }

    private ObservableRangeCollection<PickupPointModel> availablePickupPoints;
    public ObservableRangeCollection<PickupPointModel> AvailablePickupPoints { get => availablePickupPoints; set { availablePickupPoints = value; OnPropertyChanged(nameof(AvailablePickupPoints)); } }
}
