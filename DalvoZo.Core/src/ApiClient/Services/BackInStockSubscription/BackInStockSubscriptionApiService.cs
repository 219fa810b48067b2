/*
 * Reads and sets the back-in-stock subscription for one product, and pages through or posts the
 * current customer's subscription list. Each method makes one call through the base class's
 * RequestAsync. Any exception is turned into ApiDefaults.ClientExceptionStatusCode with a null
 * result, so callers branch on the returned status code rather than catching errors.
 */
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

        /// <summary>
        /// string.Format puts the product id into the endpoint template's {0} placeholder, so
        /// productId 42 replaces {0} with 42. The GET then returns that product's subscription
        /// model.
        /// </summary>
        public async Task<(HttpStatusCode code, BackInStockSubscribeModelDto response)> GetProductSubscriptionAsync(int productId)
        {
            try
            {
                (HttpStatusCode StatusCode, BackInStockSubscribeModelDto subscribeModel) = await RequestAsync<BackInStockSubscribeModelDto>(string.Format(ApiDefaults.SubscripePopupGetEndpoint, productId), RestSharp.Method.Get);

                return (StatusCode, subscribeModel);
            }
            catch (Exception)
            {
                return (ApiDefaults.ClientExceptionStatusCode, model: null);
            }
        }
        /// <summary>
        /// Posts to the product-specific subscribe endpoint without passing a body argument, and
        /// reads the reply as a raw string instead of a DTO.
        /// </summary>
        public async Task<(HttpStatusCode code, string response)> SubscribeAsync(int productId)
        {
            try
            {
                (HttpStatusCode StatusCode, string subscribeResponse) = await RequestAsync<string>(string.Format(ApiDefaults.SubscribePopupPostEndpoint, productId), RestSharp.Method.Post);

                return (StatusCode, subscribeResponse);
            }
            catch (Exception)
            {
                return (ApiDefaults.ClientExceptionStatusCode, subscribeResponse: null);
            }
        }
        /// <summary>
        /// The page is sent as a pageNumber query parameter, formatted from the int by
        /// interpolation, so page 3 becomes pageNumber=3.
        /// </summary>
        public async Task<(HttpStatusCode code, CustomerBackInStockSubscriptionsModelDto response)> GetCustomerSubscriptionsAsync(int pageNumber)
        {
            try
            {
                (HttpStatusCode StatusCode, CustomerBackInStockSubscriptionsModelDto customerBackInStockSubscriptionsModel) =
                    await RequestAsync<CustomerBackInStockSubscriptionsModelDto>(
                        ApiDefaults.CustomerSubscriptionsEndpoint, RestSharp.Method.Get,
                        queryParameters: new List<RestSharp.QueryParameter> { new RestSharp.QueryParameter("pageNumber", $"{pageNumber}") });

                return (StatusCode, customerBackInStockSubscriptionsModel);
            }
            catch (Exception)
            {
                return (ApiDefaults.ClientExceptionStatusCode, model: null);
            }
        }
        /// <summary>
        /// The form dictionary is handed to RequestAsync as the POST's body argument. The reply is
        /// deserialized into the same list model that GetCustomerSubscriptionsAsync returns.
        /// </summary>
        public async Task<(HttpStatusCode code, CustomerBackInStockSubscriptionsModelDto response)> PostCustomerSubscriptionsAsync(Dictionary<string, string> form)
        {
            try
            {
                (HttpStatusCode StatusCode, CustomerBackInStockSubscriptionsModelDto customerBackInStockSubscriptionsModel) =
                    await RequestAsync<CustomerBackInStockSubscriptionsModelDto>(
                        ApiDefaults.CustomerSubscriptionsPostEndpoint,
                        RestSharp.Method.Post,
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
