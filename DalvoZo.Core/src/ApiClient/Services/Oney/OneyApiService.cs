/*
 * Fetches Oney installment-payment data and records the installment a user picks. The data covers
 * legal mentions text, price thresholds, and installment plans for a product price and for the
 * checkout. Most calls deserialize the reply into a DTO. The legal mentions call instead uses the
 * full-response helper and returns the raw body string. In every method an exception becomes
 * ApiDefaults.ClientExceptionStatusCode with a null payload.
 */
using DalvoZo.Core.ApiClient.Dtos.Oney;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Oney
{
    /// <inheritdoc />
    public sealed class OneyApiService : BaseApiService, IOneyApiService
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="accountApiService">Account Api Service</param>
        public OneyApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, string)> GetLegalMentionsAsync()
        {
            try
            {
                // The full-response helper returns the body as raw text without deserializing it
                // into a type. Status and content are copied straight from the response object.
                var response = await RequestWithFullResponseAsync(ApiDefaults.LegalMentionsEndpoint, Method.Get);
                return (response.StatusCode, response.Content);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, OneyThresholdModelDto)> GetPriceValueTresholdsAsync()
        {
            // A bare GET with no parameters, read into OneyThresholdModelDto.
            try
            {
                (HttpStatusCode httpStatus, OneyThresholdModelDto model) =
                    await RequestAsync<OneyThresholdModelDto>(ApiDefaults.PriceValueTresholdEndpoint, Method.Get);

                return (httpStatus, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, ProductDetailsInstallmentModelDto)> GetProductInstallmentsAsync(decimal productPrice)
        {
            // The price is formatted with the invariant culture, so the decimal separator is
            // always a dot. For example, 1299.90m becomes "1299.90" even when the device culture
            // is French, where the current culture would produce "1299,90".
            try
            {
                (HttpStatusCode httpStatus, ProductDetailsInstallmentModelDto model) =
                    await RequestAsync<ProductDetailsInstallmentModelDto>(
                        endpoint: ApiDefaults.ProductInstallmentsEndpoint, method: Method.Get,
                        queryParameters: new[]
                        {
                            new QueryParameter(name: "productPrice", value: productPrice.ToString(provider: CultureInfo.InvariantCulture), encode: true)
                        });

                return (httpStatus, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, PublicPaymentModelDto)> GetCheckoutInstallmentsAsync()
        {
            // Unlike the product call, no price is sent. The checkout installments come from a
            // bare GET and are read as PublicPaymentModelDto, the same type the selection POST
            // below returns.
            try
            {
                (HttpStatusCode httpStatus, PublicPaymentModelDto model) =
                    await RequestAsync<PublicPaymentModelDto>(ApiDefaults.CheckoutInstallmentsEndpoint, Method.Get);

                return (httpStatus, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, PublicPaymentModelDto)> PostInstallmentsAsync(string installmentId)
        {
            // Selecting an installment is a POST that carries the choice only in the encoded
            // installmentId query parameter and sends no body. The reply is read as
            // PublicPaymentModelDto.
            try
            {
                (HttpStatusCode httpStatus, PublicPaymentModelDto model) = await RequestAsync<PublicPaymentModelDto>(
                    endpoint: ApiDefaults.SelectInstallmentEndpoint,
                    method: Method.Post,
                    queryParameters: new[]
                    {
                        new QueryParameter(name: "installmentId", value: installmentId, encode: true)
                    });

                return (httpStatus, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
