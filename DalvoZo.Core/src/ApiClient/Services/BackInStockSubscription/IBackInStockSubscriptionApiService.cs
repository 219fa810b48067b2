/*
 * Declares back-in-stock subscription calls, each returning the HTTP status with a body:
 * per-product status and subscribe keyed by product id, plus a customer's subscription list.
 */
using DalvoZo.Core.ApiClient.Dtos.BackInStockSubscription;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.BackInStockSubscription
{
    public interface IBackInStockSubscriptionApiService
    {
        Task<(HttpStatusCode code, BackInStockSubscribeModelDto response)> GetProductSubscriptionAsync(int productId);

        Task<(HttpStatusCode code, string response)> SubscribeAsync(int productId);

        /// <summary>
        /// Reading takes a page number, while posting sends raw string form fields and returns the
        /// same subscriptions model.
        /// </summary>
        Task<(HttpStatusCode code, CustomerBackInStockSubscriptionsModelDto response)> GetCustomerSubscriptionsAsync(
            int pageNumber);

        Task<(HttpStatusCode code, CustomerBackInStockSubscriptionsModelDto response)> PostCustomerSubscriptionsAsync(
            Dictionary<string, string> form);
    }
}
