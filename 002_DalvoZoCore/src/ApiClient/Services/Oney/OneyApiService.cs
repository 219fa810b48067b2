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
        public async Task<(HttpStatusCode httpStatus, string content)> GetLegalMentionsAsync()
        {
            try
            {
                var response = await RequestWithFullResponseAsync(ApiDefaults.LegalMentionsEndpoint);
                return (response.StatusCode, response.Content);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode httpStatus, OneyThresholdModelDto model)> GetPriceValueTresholdsAsync()
        {
            try
            {
                (HttpStatusCode httpStatus, OneyThresholdModelDto model) =
                    await RequestAsync<OneyThresholdModelDto>(ApiDefaults.PriceValueTresholdEndpoint);

                return (httpStatus, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode httpStatus, ProductDetailsInstallmentModelDto model)> GetProductInstallmentsAsync(decimal productPrice)
        {
            try
            {
                (HttpStatusCode httpStatus, ProductDetailsInstallmentModelDto model) =
                    await RequestAsync<ProductDetailsInstallmentModelDto>(
                        endpoint: ApiDefaults.ProductInstallmentsEndpoint,
                        parameters: new[]
                        {
                            new QueryParameter(name: "productPrice", value: productPrice.ToString(provider: CultureInfo.InvariantCulture), urlEncode: true)
                        });

                return (httpStatus, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode httpStatus, PublicPaymentModelDto model)> GetCheckoutInstallmentsAsync()
        {
            try
            {
                (HttpStatusCode httpStatus, PublicPaymentModelDto model) =
                    await RequestAsync<PublicPaymentModelDto>(ApiDefaults.CheckoutInstallmentsEndpoint);

                return (httpStatus, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode httpStatus, PublicPaymentModelDto model)> PostInstallmentsAsync(string installmentId)
        {
            try
            {
                (HttpStatusCode httpStatus, PublicPaymentModelDto model) = await RequestAsync<PublicPaymentModelDto>(
                    endpoint: ApiDefaults.SelectInstallmentEndpoint,
                    method: Method.Post,
                    parameters: new[]
                    {
                        new QueryParameter(name: "installmentId", value: installmentId, urlEncode: true)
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
