/*
 * Holds one page of a customer's back-in-stock subscriptions. The Subscriptions list holds the
 * items, and PagerModel holds the paging figures.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.BackInStockSubscription
{
    public sealed record CustomerBackInStockSubscriptionsModelDto : ModelDto
    {
        public List<SubscriptionModelDto> Subscriptions { get; set; }
        public PagerModelDto PagerModel { get; set; }
        /// <summary>
        /// Nested item type whose Id comes from EntityModelDto. Outside code refers to it as
        /// CustomerBackInStockSubscriptionsModelDto.SubscriptionModelDto.
        /// </summary>
        public sealed record SubscriptionModelDto : EntityModelDto
        {
            public int ProductId { get; set; }
            public string ProductName { get; set; }
            public string SeName { get; set; }
        }
    }
}
