/*
 * Declares the product calls: details, shipping methods, reviews and helpfulness votes, new and
 * correlated product lists, stock messages, review notifications, and subscription actions. Each
 * returns the HTTP status code alongside a typed or string result, so callers can check the code
 * before using the payload.
 */
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Product;
using DalvoZo.Core.ApiClient.Dtos.Sundries;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Product
{
    public interface IProductApiService
    {
        Task<(HttpStatusCode, List<ProductShippingMethodDto>)> GetProductShippingMethodsAsync(int imageSize);
        /// <summary>
        /// Both image sizes are optional and default to 0, so only productId is required.
        /// </summary>
        Task<(HttpStatusCode, ProductDetailsResponse)> GetProductDetailsAsync(int productId, int productImageSize = 0, int productManufacturerImageSize = 0);
        Task<(HttpStatusCode, ProductReviewsModelDto)> GetProductReviewsAsync(int productId);
        Task<(HttpStatusCode, ProductReviewsModelDto)> AddProductReviewAsync(ProductReviewsModelDto model, int productId);
        Task<(HttpStatusCode, SetProductReviewHelpfulnessResponse)> SetProductReviewHelpfulnessAsync(int productReviewId, bool washelpful);
        /// <summary>
        /// The customer's own reviews are fetched one page at a time by pageNumber.
        /// </summary>
        Task<(HttpStatusCode, CustomerProductReviewsModelDto)> GetCustomerProductReviewsAsync(int pageNumber);
        Task<(HttpStatusCode, IList<ProductOverviewModelDto>)> GetNewProductsAsync(int imageSize);
        Task<(HttpStatusCode, IList<ProductOverviewModelDto>)> GetCorrelatedProductsAsync(int productId, int imageSize = 0);
        Task<(HttpStatusCode, StockQuantityMessageModelDto)> GetStockQuantityMessageAsync(int productId);
        Task<(HttpStatusCode, ReviewNotificationModelDto)> GetReviewNotificationAsync(int imageSize = 0);
        /// <summary>
        /// subscriptionId is nullable and defaults to null, so a subscribe can be made without
        /// naming an existing subscription.
        /// </summary>
        Task<(HttpStatusCode, ConnectSubscribeResponse)> ConnectSubscribeAsync(SubscribeModelDto subscribeModel, int? subscriptionId = null);
        /// <summary>
        /// Cancel, continue and retry all act on an existing subscription by id; only continue
        /// returns a typed action response, the others a string.
        /// </summary>
        Task<(HttpStatusCode, string)> CancelResubscribeAsync(int subscriptionId);
        Task<(HttpStatusCode, SubscriptionActionResponse)> ContinueResubscribeAsync(int subscriptionId);
        Task<(HttpStatusCode, string)> RetrySubscriptionPaymentAsync(int subscriptionId);
    }
}
