/*
 * Declares the checkout calls: loading the checkout model, saving billing address, shipping
 * address, shipping method and payment method, confirming the order, and handling locker pickup.
 * Each save returns a NextStepResponse wrapping the checkout model, and every call pairs its body
 * with the HTTP status.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Country;

namespace DalvoZo.Core.ApiClient.Services.Checkout
{
    public interface ICheckoutApiService
    {
        Task<(HttpStatusCode code, CompletedResponse response)> GetCheckoutCompletedModelAsync();

        /// <summary>
        /// The confirmation body is an untyped object, so callers must cast it or ignore it.
        /// </summary>
        Task<(HttpStatusCode code, object response)> ConfirmOrderAsync();

        Task<(HttpStatusCode code, string response)> CompleteRedirectionPaymentAsync();

        Task<(HttpStatusCode code, CoreOnePageCheckoutModelDto response)> GetCheckoutModelAsync(int imageSize = 0);

        Task<(HttpStatusCode code, NextStepResponse<CoreOnePageCheckoutModelDto> response)> SaveBillingAddressAsync(
            BaseModelDtoRequest<CoreSaveBillingModelDto> request);

        Task<(HttpStatusCode code, NextStepResponse<CoreOnePageCheckoutModelDto> response)
            > SaveShippingAddressAsync(
                BaseModelDtoRequest<CoreSaveShippingModelDto> request);

        /// <summary>
        /// The shipping method goes as a raw string dictionary plus the chosen option string, while
        /// the payment save below sends a typed DTO plus a method string.
        /// </summary>
        Task<(HttpStatusCode code, NextStepResponse<CoreOnePageCheckoutModelDto> response)
            > SaveShippingMethodAsync(
                IDictionary<string, string> body, string shippingOption);

        Task<(HttpStatusCode code, NextStepResponse<CoreOnePageCheckoutModelDto> response)
            > SavePaymentMethodAsync(
                CheckoutPaymentMethodModelDto checkoutPaymentMethodModel,
                string paymentMethod);

        /// <summary>
        /// The state or province id is a string here, and cities come back in the
        /// StateProvinceModelDto shape.
        /// </summary>
        Task<(HttpStatusCode code, List<StateProvinceModelDto> response)> GetCitiesByStateProvinceIdForLockers(
            string stateProvinceId,
            bool addSelectCityItem, bool resultsOnly);

        Task<(HttpStatusCode code, ChooseLockerResultModelDto response)> GetLockersAsync(
            ChooseLockerModelDto chooseLockerModel);

        Task<(HttpStatusCode code, ChooseLockerResultModelDto response)> SaveLockerAsync(int lockerId);
    }
}
