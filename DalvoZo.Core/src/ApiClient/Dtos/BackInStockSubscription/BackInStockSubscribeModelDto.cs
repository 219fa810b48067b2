/*
 * Back-in-stock subscription state for one product, with flags for whether the customer is
 * registered, whether subscribing is allowed and whether a subscription already exists.
 */
namespace DalvoZo.Core.ApiClient.Dtos.BackInStockSubscription
{
    public sealed record BackInStockSubscribeModelDto : ModelDto
    {
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public bool IsCurrentCustomerRegistered { get; set; }
        public bool SubscriptionAllowed { get; set; }
        public bool AlreadySubscribed { get; set; }
    }
}
