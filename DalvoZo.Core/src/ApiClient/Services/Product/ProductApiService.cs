/*
 * Wraps the product, review and subscription calls to the remote API on top of the inherited
 * RequestAsync and RequestWithFullResponseAsync. Each method turns its arguments into query
 * parameters or into values formatted into an endpoint template with string.Format. It then sends
 * the request with the chosen HTTP method and returns a tuple of status code and result. Every
 * method wraps its whole body in a catch-all that yields ApiDefaults.ClientExceptionStatusCode and
 * a null result, so a failed call reaches the caller as a status code rather than an exception.
 * The methods share no state, and the account service only goes to the base constructor.
 */
namespace DalvoZo.Core.ApiClient.Services.Product
{
    using DalvoZo.Core.ApiClient.Services.Account;
    using DalvoZo.Core.ApiClient.Dtos.Catalog;
    using DalvoZo.Core.ApiClient.Dtos.Checkout;
    using DalvoZo.Core.ApiClient.Dtos.Product;
    using DalvoZo.Core.ApiClient.Dtos.Sundries;
    using RestSharp;
    using System.Net;
    using System.Threading.Tasks;
    using System.Collections.Generic;

    public sealed class ProductApiService : BaseApiService, IProductApiService
    {
        public ProductApiService(IAccountApiService accountApiService)
            : base(accountApiService)
        {
        }
        public async Task<(HttpStatusCode, List<ProductShippingMethodDto>)> GetProductShippingMethodsAsync(int imageSize)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("imageSize", imageSize.ToString())
                };
                // The body argument is passed positionally as null, so only the query string
                // carries data; an imageSize of 100 is sent as imageSize=100.
                var response = await RequestAsync<List<ProductShippingMethodDto>>(ApiDefaults.GetProductShippingMethodsEndpoint, Method.Get, null, queryParams);
                var (responseStatusCode, productShippingMethods) = response;
                return (responseStatusCode, productShippingMethods);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode, ProductDetailsResponse)> GetProductDetailsAsync(int productId, int productImageSize = 0, int productManufacturerImageSize = 0)
        {
            try
            {
                // updateCartItemId is always sent as 0, and both image sizes default to 0 when
                // omitted; for productId 42 with no sizes the query is productId=42,
                // updateCartItemId=0, productImageSize=0, productManufacturerImageSize=0.
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("productId",productId.ToString()),
                    new QueryParameter("updateCartItemId", "0"),
                    new QueryParameter("productImageSize", productImageSize.ToString()),
                    new QueryParameter("productManufacturerImageSize", productManufacturerImageSize.ToString())
                };
                var response = await RequestAsync<ProductDetailsResponse>(ApiDefaults.GetProductDetailsEndpoint, Method.Get, queryParameters: queryParams);
                var (responseStatusCode, productDetailsResponse) = response;
                return (responseStatusCode, productDetailsResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode, ProductReviewsModelDto)> GetProductReviewsAsync(int productId)
        {
            try
            {
                // The product id is substituted into the endpoint template with string.Format
                // instead of being sent as a query parameter, so if the template had no {0}
                // placeholder the id would not reach the server.
                var response = await RequestAsync<ProductReviewsModelDto>(string.Format(ApiDefaults.ProductReviewsEndpoint, productId), Method.Get);
                var (responseStatusCode, productReviews) = response;
                return (responseStatusCode, productReviews);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode, ProductReviewsModelDto)> AddProductReviewAsync(ProductReviewsModelDto model, int productId)
        {
            try
            {
                // The review model goes as the POST body, and the reply is read back as the same
                // DTO type that was sent.
                var response = await RequestAsync<ProductReviewsModelDto>(string.Format(ApiDefaults.ProductReviewsAddEndpoint, productId), Method.Post, body: model);
                var (responseStatusCode, productReviewsModel) = response;
                return (responseStatusCode, productReviewsModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode, SetProductReviewHelpfulnessResponse)> SetProductReviewHelpfulnessAsync(int productReviewId, bool washelpful)
        {
            try
            {
                // Interpolating a bool yields "True" or "False", so the server receives
                // washelpful=True or washelpful=False with a capital first letter.
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("washelpful", $"{washelpful}")
                };
                // The review id fills the endpoint template, while the vote rides in the query
                // string of a POST that has no body.
                var response = await RequestAsync<SetProductReviewHelpfulnessResponse>(string.Format(ApiDefaults.SetProductReviewHelpfulnessEndpoint, productReviewId), Method.Post, queryParameters: queryParams);
                var (responseStatusCode, setProductReviewHelpfulnessResponse) = response;
                return (responseStatusCode, setProductReviewHelpfulnessResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode, CustomerProductReviewsModelDto)> GetCustomerProductReviewsAsync(int pageNumber)
        {
            try
            {
                // The page number is passed through unchecked, so zero or negative values reach
                // the server as they are.
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("pageNumber", $"{pageNumber}")
                };
                var response = await RequestAsync<CustomerProductReviewsModelDto>(ApiDefaults.CustomerProductReviewsEndpoint, Method.Get, queryParameters: queryParams);
                var (responseStatusCode, customerProductReviewsModel) = response;
                return (responseStatusCode, customerProductReviewsModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode, System.Collections.Generic.IList<ProductOverviewModelDto>)> GetNewProductsAsync(int imageSize)
        {
            try
            {
                // Unlike GetProductShippingMethodsAsync, the image size here is formatted into the
                // path template rather than added as a query parameter.
                var response = await RequestAsync<List<ProductOverviewModelDto>>(string.Format(ApiDefaults.NewProductsEndpoint, imageSize), Method.Get);
                var (responseStatusCode, productOverviewModels) = response;
                return (responseStatusCode, productOverviewModels);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode, System.Collections.Generic.IList<ProductOverviewModelDto>)> GetCorrelatedProductsAsync(int productId, int imageSize = 0)
        {
            try
            {
                // Two template arguments are supplied, productId as {0} and imageSize as {1}; the
                // request is a POST with no body, and the reply is read as a wrapper DTO rather
                // than as a list.
                var response = await RequestAsync<CorrelatedProductsDto>(string.Format(ApiDefaults.CorrelatedProductsEndpoint, productId, imageSize), Method.Post);
                var (responseStatusCode, correlatedProductModels) = response;
                // Only the wrapper's Products list is returned; if the response deserialized to
                // null, the null-conditional yields a null list while the status code still
                // reflects the server's reply.
                return (responseStatusCode, correlatedProductModels?.Products);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode, StockQuantityMessageModelDto)> GetStockQuantityMessageAsync(int productId)
        {
            try
            {
                // The product id fills the {0} placeholder of the stock endpoint template, and the
                // reply is returned as the stock message DTO.
                var response = await RequestAsync<StockQuantityMessageModelDto>(string.Format(ApiDefaults.ProductStockEndpoint, productId), Method.Get);
                var (responseStatusCode, stockQuantityMessageModel) = response;
                return (responseStatusCode, stockQuantityMessageModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, ReviewNotificationModelDto)> GetReviewNotificationAsync(int imageSize = 0)
        {
            try
            {
                // imageSize defaults to 0 and is formatted into the endpoint template as {0}.
                var response = await RequestAsync<ReviewNotificationModelDto>(string.Format(ApiDefaults.GetReviewNotificationEndpoint, imageSize), Method.Get);
                var (responseStatusCode, reviewNotificationModelDtos) = response;
                return (responseStatusCode, reviewNotificationModelDtos);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, ConnectSubscribeResponse)> ConnectSubscribeAsync(SubscribeModelDto subscribeModel, int? subscriptionId = null)
        {
            try
            {
                // The list starts empty and gets a subscriptionId entry only when a value is
                // given, so a null id sends the POST with the subscribe model body and no query
                // parameters, while subscriptionId 5 adds subscriptionId=5.
                var queryParams = new List<QueryParameter>();

                if (subscriptionId.HasValue)
                {
                    queryParams.Add(new QueryParameter("subscriptionId", subscriptionId.Value.ToString()));
                }
                var response = await RequestAsync<ConnectSubscribeResponse>(ApiDefaults.ConnectSubscribeEndpoint, Method.Post, subscribeModel, queryParams);
                var (responseStatusCode, connectSubscribeResponse) = response;
                return (responseStatusCode, connectSubscribeResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, string)> CancelResubscribeAsync(int subscriptionId)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("subscriptionId", subscriptionId.ToString())
                };
                // The reply is requested as a plain string rather than a DTO, and the subscription
                // id goes only in the query string.
                var response = await RequestAsync<string>(ApiDefaults.ConnectCancelResubscribeEndpoint, Method.Post, queryParameters: queryParams);
                var (responseStatusCode, subscriptionActionResponse) = response;
                return (responseStatusCode, subscriptionActionResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, SubscriptionActionResponse)> ContinueResubscribeAsync(int subscriptionId)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("subscriptionId", subscriptionId.ToString())
                };
                // The query has the same shape as in CancelResubscribeAsync, but here the reply is
                // deserialized into SubscriptionActionResponse.
                var response = await RequestAsync<SubscriptionActionResponse>(ApiDefaults.ConnectContinueResubscribeEndpoint, Method.Post, queryParameters: queryParams);
                var (responseStatusCode, subscriptionActionResponse) = response;
                return (responseStatusCode, subscriptionActionResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, string)> RetrySubscriptionPaymentAsync(int subscriptionId)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("subscriptionId", subscriptionId.ToString())
                };
                // This call uses RequestWithFullResponseAsync and returns the response's
                // StatusCode and Content properties directly, instead of a deserialized DTO.
                var response = await RequestWithFullResponseAsync(ApiDefaults.ConnectRetrySubscriptionPaymentEndpoint, Method.Post, queryParameters: queryParams);
                return (response.StatusCode, response.Content);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
