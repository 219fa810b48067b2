/*
 * Holds payment step state: reward point display data, the use-points toggle and the payment
 * methods to choose from.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreSelectPaymentMethodModel : SimpleModel
{
    public bool DisplayRewardPoints { get; set; }
    public int RewardPointsBalance { get; set; }
    public string RewardPointsAmount { get; set; }

    /// <summary>
    /// UseRewardPoints notifies but is not checked against DisplayRewardPoints or
    /// RewardPointsBalance, so it can be true with a balance of 0.
    /// </summary>
    private bool useRewardPoints;
    public bool UseRewardPoints { get => useRewardPoints; set { useRewardPoints = value; OnPropertyChanged(nameof(UseRewardPoints)); } }

    private ObservableRangeCollection<CorePaymentMethodModel> availablePaymentMethods;
    public ObservableRangeCollection<CorePaymentMethodModel> AvailablePaymentMethods { get => availablePaymentMethods; set { availablePaymentMethods = value; OnPropertyChanged(nameof(AvailablePaymentMethods)); } }
}
