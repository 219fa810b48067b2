/*
 * One reward points entry: integer points, a text balance, a message, creation time and an
 * optional end date.
 */
using System;

namespace DalvoZo.Core.ApiClient.Dtos.Orders
{
    public sealed record RewardPointsHistoryModelDto : EntityModelDto
    {
        public int Points { get; set; }

        public string PointsBalance { get; set; }

        public string Message { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime? EndDate { get; set; }
    }
}
