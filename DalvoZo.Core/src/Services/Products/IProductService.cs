/*
 * Product calls: details by id, shipping methods and a review notification (image size defaults to
 * 0), and subscriptions. ConnectSubscribeAsync takes an optional subscription id and returns an
 * int; ContinueResubscribeAsync returns a date, and RetrySubscriptionPaymentAsync returns a
 * string.
 */
using DalvoZo.Core.Models.Catalog;
using DalvoZo.Core.Models.Products;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.Products
{
    public interface IProductService
    {
        Task<ProductDetailsModel> GetProductDetailsAsync(int productId);
        Task<List<ProductShippingMethod>> GetProductShippingMethodsAsync(int imageSize = 0);
        Task<ReviewNotificationModel> GetReviewNotificationAsync(int imageSize = 0);
        Task<int> ConnectSubscribeAsync(SubscribeModel subscribeModel, int? subscriptionId = null);
        Task CancelResubscribeAsync(int subscriptionId);
        Task<DateTime> ContinueResubscribeAsync(int subscriptionId);
        Task<string> RetrySubscriptionPaymentAsync(int subscriptionId);
    }
}
