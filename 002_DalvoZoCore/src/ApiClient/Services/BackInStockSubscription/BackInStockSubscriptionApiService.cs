using DalvoZo.Core.ApiClient.Dtos.BackInStockSubscription;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.BackInStockSubscription
{
    public sealed class BackInStockSubscriptionApiService : BaseApiService, IBackInStockSubscriptionApiService
    {
        public BackInStockSubscriptionApiService(Account.IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode StatusCode, BackInStockSubscribeModelDto model)> GetProductSubscriptionAsync(int productId)
        {
            try
            {
                (HttpStatusCode StatusCode, BackInStockSubscribeModelDto subscribeModel) = await RequestAsync<BackInStockSubscribeModelDto>(string.Format(ApiDefaults.SubscripePopupGetEndpoint, productId));

                return (StatusCode, subscribeModel);
            }
            catch (Exception)
            {
                return (ApiDefaults.ClientExceptionStatusCode, model: null);
            }
        }
        public async Task<(HttpStatusCode StatusCode, string hasVisitedProductPage)> SubscribeAsync(int productId)
        {
            try
            {
                (HttpStatusCode StatusCode, string hasVisitedProductPage) = await RequestAsync<string>(string.Format(ApiDefaults.SubscribePopupPostEndpoint, productId), RestSharp.Method.POST);

                return (StatusCode, hasVisitedProductPage);
            }
            catch (Exception)
            {
                return (ApiDefaults.ClientExceptionStatusCode, hasVisitedProductPage: null);
            }
        }
        public async Task<(HttpStatusCode StatusCode, CustomerBackInStockSubscriptionsModelDto model)> GetCustomerSubscriptionsAsync(int pageNumber)
        {
            try
            {
                (HttpStatusCode StatusCode, CustomerBackInStockSubscriptionsModelDto customerBackInStockSubscriptionsModel) =
                    await RequestAsync<CustomerBackInStockSubscriptionsModelDto>(
                        ApiDefaults.CustomerSubscriptionsEndpoint,
                        queryParameters: new List<RestSharp.QueryParameter> { new RestSharp.QueryParameter("pageNumber", $"{pageNumber}") });

                return (StatusCode, customerBackInStockSubscriptionsModel);
            }
            catch (Exception)
            {
                return (ApiDefaults.ClientExceptionStatusCode, model: null);
            }
        }
        public async Task<(HttpStatusCode StatusCode, CustomerBackInStockSubscriptionsModelDto model)> PostCustomerSubscriptionsAsync(Dictionary<string, string> form)
        {
            try
            {
                (HttpStatusCode StatusCode, CustomerBackInStockSubscriptionsModelDto customerBackInStockSubscriptionsModel) =
                    await RequestAsync<CustomerBackInStockSubscriptionsModelDto>(
                        ApiDefaults.CustomerSubscriptionsPostEndpoint,
                        RestSharp.Method.POST,
                        form);

                return (StatusCode, customerBackInStockSubscriptionsModel);
            }
            catch (Exception)
            {
                return (ApiDefaults.ClientExceptionStatusCode, model: null);
            }
        }
    }
}
