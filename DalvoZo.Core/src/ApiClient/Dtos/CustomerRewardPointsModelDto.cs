/*
 * A customer's reward points page. It holds the paged history entries with their PagerModel and
 * the current balance in points, with its money amount as both string and decimal. It also holds
 * the minimum balance, whose amount comes only as text.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Dtos.Orders;

namespace DalvoZo.Core.ApiClient.Dtos
{
    public sealed record CustomerRewardPointsModelDto : ModelDto
    {
        public List<RewardPointsHistoryModelDto> RewardPoints { get; set; }
        public PagerModelDto PagerModel { get; set; }
        public int RewardPointsBalance { get; set; }
        public string RewardPointsAmount { get; set; }
        public decimal RewardPointsAmountValue { get; set; }
        public int MinimumRewardPointsBalance { get; set; }
        public string MinimumRewardPointsAmount { get; set; }
    }
}
