/*
 * Holds the choices for a subscription: a level id, a billing address id, an address object and a
 * list of addresses to choose from. Each setter stores its value and calls the inherited
 * OnPropertyChanged every time.
 */
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.Models.Checkout;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Products;

public sealed class SubscribeModel : SimpleModel
{
    private int subscriptionLevelId;
    public int SubscriptionLevelId
    {
        get { return subscriptionLevelId; }
        set
        {
            subscriptionLevelId = value;
            OnPropertyChanged(nameof(SubscriptionLevelId));
        }
    }

    /// <summary>
    /// Nothing here ties this id to Address or checks that it appears in AvailableAddresses, so
    /// callers must keep them consistent.
    /// </summary>
    private int billingAddressId;
    public int BillingAddressId
    {
        get { return billingAddressId; }
        set
        {
            billingAddressId = value;
            OnPropertyChanged(nameof(BillingAddressId));
        }
    }

    private CoreAddressModel address;
    public CoreAddressModel Address
    {
        get { return address; }
        set
        {
            address = value;
            OnPropertyChanged(nameof(Address));
        }
    }

    private ObservableRangeCollection<CoreSimpleDisplayAddress> availableAddresses;

    public ObservableRangeCollection<CoreSimpleDisplayAddress> AvailableAddresses
    {
        get { return availableAddresses; }
        set
        {
            availableAddresses = value;
            OnPropertyChanged(nameof(AvailableAddresses));
        }
    }
}
