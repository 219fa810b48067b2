/*
 * Drives the one-page checkout against the shop API: it reads the checkout model, saves the
 * billing and shipping addresses, the shipping method and the payment method, confirms the order,
 * completes redirection payments, and looks up cities and lockers. Most methods send a DTO or
 * query parameters through the inherited RequestAsync and return the status code with the
 * deserialized model. The confirm and redirection calls use RequestWithFullResponseAsync so they
 * can inspect the raw reply. Every method catches all exceptions and returns
 * ApiDefaults.ClientExceptionStatusCode with null, and the four save methods each return a
 * NextStepResponse wrapping CoreOnePageCheckoutModelDto.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Country;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;

namespace DalvoZo.Core.ApiClient.Services.Checkout
{
    public sealed class CheckoutApiService : BaseApiService, ICheckoutApiService
    {
        /// <summary>
        /// The constructor only forwards the account service to BaseApiService.
        /// </summary>
        public CheckoutApiService(IAccountApiService accountApiService)
            : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode code, CompletedResponse response)> GetCheckoutCompletedModelAsync()
        {
            try
            {
                var (statusCode, model) = await RequestAsync<CompletedResponse>(ApiDefaults.CheckoutCompletedEndpoint, Method.Get);
                return (statusCode, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        
        /// <summary>
        /// The result is typed as object because the payload varies: it is a
        /// NextStepResponse&lt;CheckoutConfirmModelDto&gt; when the raw body mentions
        /// confirm_order, and otherwise the whole response object, so callers must check the type.
        /// </summary>
        public async Task<(HttpStatusCode code, object response)> ConfirmOrderAsync()
        {
            try
            {
                var response = await RequestWithFullResponseAsync(ApiDefaults.OpcConfirmOrderEndpoint, Method.Get);
                
                // A null Content yields the status code with no payload, and it is checked before
                // the text search below would throw on null.
                if (response.Content == null)
                {
                    return (response.StatusCode, null);
                }
                
                // This is a plain substring test on the raw text, so "confirm_order" anywhere in
                // the body, in any field or value, selects the typed deserialization.
                if (response.Content.Contains("confirm_order"))
                {
                    // The deserialization reads from the response already fetched. A body that
                    // contains the substring but does not fit the DTO shape throws, and the catch
                    // turns that into the client-exception code.
                    return (response.StatusCode, SystemTextJsonSerializer.Deserialize<NextStepResponse<CheckoutConfirmModelDto>>(response));
                }
                else
                {
                    // Any other reply is passed back as the whole response object for the caller
                    // to interpret.
                    return (response.StatusCode, response);
                }
            }
            catch
            {
                // Network errors and deserialization failures both end here, so callers cannot
                // tell them apart by the code.
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        
        public async Task<(HttpStatusCode code, string response)> CompleteRedirectionPaymentAsync()
        {
            try
            {
                // This POST has no body, and the raw Content string is returned without
                // deserialization, so it may be null.
                var response = await RequestWithFullResponseAsync(ApiDefaults.OpcCompleteRedirectionEndpoint, Method.Post);
                return (response.StatusCode, response.Content);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, CoreOnePageCheckoutModelDto response)> GetCheckoutModelAsync(int imageSize = 0)
        {
            try
            {
                // The API names this parameter pictureSize, unlike the imageSize used by the
                // catalog calls, so an imageSize of 0 is sent as pictureSize=0.
                var (statusCode, model) = await RequestAsync<CoreOnePageCheckoutModelDto>(ApiDefaults.CoreOnePageCheckoutEndpoint, Method.Get, 
                    queryParameters: new List<QueryParameter>()
                    {
                        new("pictureSize", imageSize.ToString())
                    });
                
                return (statusCode, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, NextStepResponse<CoreOnePageCheckoutModelDto> response)> SaveBillingAddressAsync(BaseModelDtoRequest<CoreSaveBillingModelDto> request)
        {
            try
            {
                // The wrapped request is posted as the body, and the reply is read as a
                // NextStepResponse around the one-page checkout model.
                var (statusCode, model) = await RequestAsync<NextStepResponse<CoreOnePageCheckoutModelDto>>(ApiDefaults.CoreOpcSaveBillingEndpoint, Method.Post, request);
                
                return (statusCode, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, NextStepResponse<CoreOnePageCheckoutModelDto> response)> SaveShippingAddressAsync(BaseModelDtoRequest<CoreSaveShippingModelDto> request)
        {
            try
            {
                // Same pattern as the billing save, only with the shipping request and the
                // shipping endpoint.
                var (statusCode, model) = await RequestAsync<NextStepResponse<CoreOnePageCheckoutModelDto>>(ApiDefaults.CoreOpcSaveShippingEndpoint, Method.Post, request);
                
                return (statusCode, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, NextStepResponse<CoreOnePageCheckoutModelDto> response)> SaveShippingMethodAsync(IDictionary<string,string> body, string shippingOption)
        {
            try
            {
                // The dictionary goes as the body, while the chosen option travels separately as
                // the shippingOption query parameter. A null shippingOption is passed on
                // unchanged, unlike the null term in the catalog search.
                var (statusCode, model) = await RequestAsync<NextStepResponse<CoreOnePageCheckoutModelDto>>(ApiDefaults.CoreOpcSaveShippingMethodEndpoint, Method.Post, body, new List<QueryParameter>()
                {
                    new("shippingOption", shippingOption)
                });
                
                return (statusCode, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, NextStepResponse<CoreOnePageCheckoutModelDto> response)> SavePaymentMethodAsync(CheckoutPaymentMethodModelDto checkoutPaymentMethodModel, string paymentMethod)
        {
            try
            {
                // Same split as the shipping method: the payment model is the body, and the
                // selected method string is sent as paymentMethod in the query.
                var (statusCode, model) = await RequestAsync<NextStepResponse<CoreOnePageCheckoutModelDto>>(ApiDefaults.CoreOpcSavePaymentMethodEndpoint, Method.Post, checkoutPaymentMethodModel, new List<QueryParameter>()
                {
                    new("paymentMethod", paymentMethod)
                });
                
                return (statusCode, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, List<StateProvinceModelDto> response)> GetCitiesByStateProvinceIdForLockers(string stateProvinceId, bool addSelectCityItem, bool resultsOnly)
        {
            try
            {
                // The id is forwarded as given, and both flags are sent as "True" or "False"; no
                // value is checked before the request is made.
                var (statusCode, cityList) = await RequestAsync<List<StateProvinceModelDto>>(ApiDefaults.GetCitiesByStateProvinceIdForLockersEndpoint, Method.Get,
                    queryParameters: new List<QueryParameter>()
                    {
                       new("stateProvinceId",stateProvinceId),
                       new("addSelectCityItem",addSelectCityItem.ToString()),
                       new("resultsOnly",resultsOnly.ToString())
                    });
                
                return (statusCode, cityList);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, ChooseLockerResultModelDto response)> GetLockersAsync(ChooseLockerModelDto chooseLockerModel)
        {
            try
            {
                // The locker search criteria are posted as the body.
                var (statusCode, chooseLockerResultModel) = await RequestAsync<ChooseLockerResultModelDto>(ApiDefaults.GetLockersEndpoint, Method.Post,chooseLockerModel);
                
                return (statusCode, chooseLockerResultModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, ChooseLockerResultModelDto response)> SaveLockerAsync(int lockerId)
        {
            try
            {
                // Named arguments skip the body parameter, so this POST has no body and carries
                // the locker id only in the query, for example lockerId=42.
                var (statusCode, chooseLockerResultModel) = await RequestAsync<ChooseLockerResultModelDto>(ApiDefaults.SaveLockerEndpoint,
                    method: Method.Post,
                    queryParameters: new List<QueryParameter>()
                    {
                        new("lockerId", lockerId.ToString())
                    });

                return (statusCode, chooseLockerResultModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
