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
        public async Task<(HttpStatusCode responseStatusCode, List<ProductShippingMethodDto> productShippingMethods)> GetProductShippingMethodsAsync(int imageSize)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("imageSize", imageSize.ToString())
                };
                var response = await RequestAsync<List<ProductShippingMethodDto>>(ApiDefaults.GetProductShippingMethodsEndpoint, Method.Get, null, queryParams);
                var (responseStatusCode, productShippingMethods) = response;
                return (responseStatusCode, productShippingMethods);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode responseStatusCode, ProductDetailsResponse productDetailsResponse)> GetProductDetailsAsync(int productId, int productImageSize = 0, int productManufacturerImageSize = 0)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("productId",productId.ToString()),
                    new QueryParameter("updateCartItemId", "0"),
                    new QueryParameter("productImageSize", productImageSize.ToString()),
                    new QueryParameter("productManufacturerImageSize", productManufacturerImageSize.ToString())
                };
                var response = await RequestAsync<ProductDetailsResponse>(ApiDefaults.GetProductDetailsEndpoint, queryParams: queryParams);
                var (responseStatusCode, productDetailsResponse) = response;
                return (responseStatusCode, productDetailsResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode responseStatusCode, ProductReviewsModelDto productReviews)> GetProductReviewsAsync(int productId)
        {
            try
            {
                var response = await RequestAsync<ProductReviewsModelDto>(string.Format(ApiDefaults.ProductReviewsEndpoint, productId));
                var (responseStatusCode, productReviews) = response;
                return (responseStatusCode, productReviews);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode responseStatusCode, ProductReviewsModelDto productReviewsModel)> AddProductReviewAsync(ProductReviewsModelDto model, int productId)
        {
            try
            {
                var response = await RequestAsync<ProductReviewsModelDto>(string.Format(ApiDefaults.ProductReviewsAddEndpoint, productId), Method.Post, jsonBody: model);
                var (responseStatusCode, productReviewsModel) = response;
                return (responseStatusCode, productReviewsModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode responseStatusCode, SetProductReviewHelpfulnessResponse setProductReviewHelpfulnessResponse)> SetProductReviewHelpfulnessAsync(int productReviewId, bool washelpful)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("washelpful", $"{washelpful}")
                };
                var response = await RequestAsync<SetProductReviewHelpfulnessResponse>(string.Format(ApiDefaults.SetProductReviewHelpfulnessEndpoint, productReviewId), Method.Post, queryParams: queryParams);
                var (responseStatusCode, setProductReviewHelpfulnessResponse) = response;
                return (responseStatusCode, setProductReviewHelpfulnessResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode responseStatusCode, CustomerProductReviewsModelDto customerProductReviewsModel)> GetCustomerProductReviewsAsync(int pageNumber)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("pageNumber", $"{pageNumber}")
                };
                var response = await RequestAsync<CustomerProductReviewsModelDto>(ApiDefaults.CustomerProductReviewsEndpoint, queryParams: queryParams);
                var (responseStatusCode, customerProductReviewsModel) = response;
                return (responseStatusCode, customerProductReviewsModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode responseStatusCode, System.Collections.Generic.IList<ProductOverviewModelDto> productOverviewModels)> GetNewProductsAsync(int imageSize)
        {
            try
            {
                var response = await RequestAsync<List<ProductOverviewModelDto>>(string.Format(ApiDefaults.NewProductsEndpoint, imageSize));
                var (responseStatusCode, productOverviewModels) = response;
                return (responseStatusCode, productOverviewModels);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode responseStatusCode, System.Collections.Generic.IList<ProductOverviewModelDto> products)> GetCorrelatedProductsAsync(int productId, int imageSize = 0)
        {
            try
            {
                var response = await RequestAsync<CorrelatedProductsDto>(string.Format(ApiDefaults.CorrelatedProductsEndpoint, productId, imageSize), Method.Post);
                var (responseStatusCode, correlatedProductModels) = response;
                return (responseStatusCode, correlatedProductModels?.Products);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        public async Task<(HttpStatusCode responseStatusCode, StockQuantityMessageModelDto stockQuantityMessageModel)> GetStockQuantityMessageAsync(int productId)
        {
            try
            {
                var response = await RequestAsync<StockQuantityMessageModelDto>(string.Format(ApiDefaults.ProductStockEndpoint, productId));
                var (responseStatusCode, stockQuantityMessageModel) = response;
                return (responseStatusCode, stockQuantityMessageModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode responseStatusCode, ReviewNotificationModelDto reviewNotificationModelDtos)> GetReviewNotificationAsync(int imageSize = 0)
        {
            try
            {
                var response = await RequestAsync<ReviewNotificationModelDto>(string.Format(ApiDefaults.GetReviewNotificationEndpoint, imageSize));
                var (responseStatusCode, reviewNotificationModelDtos) = response;
                return (responseStatusCode, reviewNotificationModelDtos);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode responseStatusCode, ConnectSubscribeResponse connectSubscribeResponse)> ConnectSubscribeAsync(SubscribeModelDto subscribeModel, int? subscriptionId = null)
        {
            try
            {
                var queryParams = new List<QueryParameter>();

                if (subscribeModel != null)
                {
                    queryParams.Add(new QueryParameter("subscriptionId", subscriptionId.ToString()));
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

        public async Task<(HttpStatusCode responseStatusCode, string subscriptionActionResponse)> CancelResubscribeAsync(int subscriptionId)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("subscriptionId", subscriptionId.ToString())
                };
                var response = await RequestAsync<string>(ApiDefaults.ConnectCancelResubscribeEndpoint, Method.Post, queryParams: queryParams);
                var (responseStatusCode, subscriptionActionResponse) = response;
                return (responseStatusCode, subscriptionActionResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode responseStatusCode, SubscriptionActionResponse subscriptionActionResponse)> ContinueResubscribeAsync(int subscriptionId)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("subscriptionId", subscriptionId.ToString())
                };
                var response = await RequestAsync<SubscriptionActionResponse>(ApiDefaults.ConnectContinueResubscribeEndpoint, Method.Post, queryParams: queryParams);
                var (responseStatusCode, subscriptionActionResponse) = response;
                return (responseStatusCode, subscriptionActionResponse);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode responseStatusCode, string subscriptionActionResponse)> RetrySubscriptionPaymentAsync(int subscriptionId)
        {
            try
            {
                var queryParams = new List<QueryParameter> {
                    new QueryParameter("subscriptionId", subscriptionId.ToString())
                };
                var response = await RequestWithFullResponseAsync(ApiDefaults.ConnectRetrySubscriptionPaymentEndpoint, Method.Post, queryParams: queryParams);
                return (response.StatusCode, response.Content);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
