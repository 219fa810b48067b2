/*
 * A customer's reward points: the balance in points and as money, the minimum balance, and the
 * points history.
 */
using DalvoZo.Core.Models.Products;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Customers;

public sealed class CustomerRewardPointsModel : SimpleModel
{
    public int RewardPointsBalance { get; set; }
    public string RewardPointsAmount { get; set; }
    public PriceModel RewardPointsAmountValue { get; set; }
    public int MinimumRewardPointsBalance { get; set; }
    public string MinimumRewardPointsAmount { get; set; }
    /// <summary>
    /// ObservableRangeCollection lets the whole history be added with AddRange, which raises one
    /// collection change instead of one per entry.
    /// </summary>
    public ObservableRangeCollection<RewardPointsHistoryModel> RewardPoints { get; set; }
}
