/*
 * Holds billing step state: an optional chosen address id, the address being edited, and the saved
 * addresses to pick from.
 */
using DalvoZo.Core.Models.Address;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreCheckoutBillingAddressModel : SimpleModel
{
    public int? BillingAddressId { get; set; }
    public CoreAddressModel Address { get; set; }

    /// <summary>
    /// Only this list notifies; replacing BillingAddressId or Address does not refresh bound views.
    /// </summary>
    private ObservableRangeCollection<CoreSimpleDisplayAddress> availableAddresses;
    public ObservableRangeCollection<CoreSimpleDisplayAddress> AvailableAddresses { get => availableAddresses; set { availableAddresses = value; OnPropertyChanged(nameof(AvailableAddresses)); } }
}
