/*
 * Turns the product API client's (status code, payload) results into app models or an exception.
 * Each method awaits one API call and treats any status other than 200 OK, or a missing payload
 * where one is expected, as failure by throwing CustomException with the generic message.
 * Successful payloads are mapped through the shared App.Mapper or projected by hand. The only
 * state is the injected API client, so the calls have no required order.
 */
using AutoMapper;
using DalvoZo.Core.ApiClient.Services.Product;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Catalog;
using DalvoZo.Core.Models.Products;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.Products
{
    public sealed class ProductService : IProductService
    {
        private readonly IProductApiService productApiService;

        public ProductService(IProductApiService productApiService)
        {
            this.productApiService = productApiService;
        }

        public async Task<ProductDetailsModel> GetProductDetailsAsync(int productId)
        {
            var (responseCode, productDetailsResponse) = await productApiService.GetProductDetailsAsync(productId);

            // Both checks matter: a 200 response with no body is still treated as a failure.
            if (responseCode != HttpStatusCode.OK || productDetailsResponse == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            // Maps the nested ProductDetailsModel inside the response rather than the response
            // object itself.
            return App.Mapper.Map<ProductDetailsModel>(productDetailsResponse.ProductDetailsModel);
        }

        public async Task<List<ProductShippingMethod>> GetProductShippingMethodsAsync(int imageSize = 0)
        {
            var (responseCode, productShippingMethods) =
                await productApiService.GetProductShippingMethodsAsync(imageSize);

            if (responseCode != HttpStatusCode.OK || productShippingMethods == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            // The copy is field by field, and ShippingCost is rounded with Math.Round's default
            // midpoint-to-even rule, so 12.5 becomes 12 and 13.5 becomes 14.
            return productShippingMethods.Select(
                p => new ProductShippingMethod
                {
                    Id = p.Id,
                    DisplayName = p.DisplayName,
                    PictureUrl = p.PictureUrl,
                    ShippingCost = Math.Round(p.ShippingCost),
                    ShippingMethodSystemName = p.ShippingMethodSystemName,
                    ShowOnProductPage = p.ShowOnProductPage
                }).ToList();
        }

        public async Task<ReviewNotificationModel> GetReviewNotificationAsync(int imageSize = 0)
        {
            var (responseCode, reviewNotificationModelDto) =
                await productApiService.GetReviewNotificationAsync(imageSize);

            // NoContent is tested before the failure check, so a missing notification returns null
            // instead of throwing, and callers must handle null.
            if (responseCode == HttpStatusCode.NoContent)
            {
                return null;
            }

            if (responseCode != HttpStatusCode.OK || reviewNotificationModelDto == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return App.Mapper.Map<ReviewNotificationModel>(reviewNotificationModelDto);
        }

        public async Task<int> ConnectSubscribeAsync(SubscribeModel subscribeModel, int? subscriptionId = null)
        {
            // The app model is mapped to the API DTO before sending, and a null subscriptionId is
            // passed through unchanged.
            var (responseCode, connectSubscribeResponse) =
                await productApiService.ConnectSubscribeAsync(
                    App.Mapper.Map<ApiClient.Dtos.Product.SubscribeModelDto>(subscribeModel), subscriptionId);

            if (responseCode != HttpStatusCode.OK ||
                (connectSubscribeResponse == null))
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return connectSubscribeResponse.OrderId;
        }

        public async Task CancelResubscribeAsync(int subscriptionId)
        {
            // The response body is discarded, so only the status code decides success.
            var (responseCode, _) = await productApiService.CancelResubscribeAsync(subscriptionId);

            if (responseCode != HttpStatusCode.OK)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }
        }

        public async Task<DateTime> ContinueResubscribeAsync(int subscriptionId)
        {
            var (responseCode, subscriptionActionResponse) =
                await productApiService.ContinueResubscribeAsync(subscriptionId);

            if (responseCode != HttpStatusCode.OK ||
                subscriptionActionResponse == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return subscriptionActionResponse.NextPaymentDate;
        }

        public async Task<string> RetrySubscriptionPaymentAsync(int subscriptionId)
        {
            var (responseCode, responseData) = await productApiService.RetrySubscriptionPaymentAsync(subscriptionId);

            // Only the status is checked here, so a 200 response whose data is null returns null.
            if (responseCode != HttpStatusCode.OK)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return responseData;
        }
    }
}
