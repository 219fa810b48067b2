/*
 * Wraps the return-request endpoints for an order. FindOrderEndpoint serves both a GET that
 * returns a find-order model and a POST that sends that model back and receives a return-request
 * model. ReturnRequestEndpoint likewise serves loading a return-request model by order id and
 * submitting one. Any exception yields ApiDefaults.ClientExceptionStatusCode with a null payload.
 */
using DalvoZo.Core.ApiClient.Dtos.GuestReturnRequest;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Orders
{
    /// <inheritdoc />
    public sealed class ReturnRequestApiService : BaseApiService, IReturnRequestApiService
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="accountApiService">Account api service</param>
        public ReturnRequestApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, FindOrderModelDto)> GetFindOrderModelAsync()
        {
            // A GET on the find-order endpoint returns a FindOrderModelDto, the same type that
            // FindOrderAsync later sends as its body.
            try
            {
                (HttpStatusCode httpStatus,
                    FindOrderModelDto findOrderModel) = await RequestAsync<FindOrderModelDto>(ApiDefaults.FindOrderEndpoint, Method.Get);

                return (httpStatus, findOrderModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, ReturnRequestModelDto)> FindOrderAsync(
            FindOrderModelDto findOrderModelDto)
        {
            // Uses the same endpoint as the GET above, but as a POST with the model as the body.
            // The reply is read as a ReturnRequestModelDto, not as the find-order type.
            try
            {
                (HttpStatusCode httpStatus, ReturnRequestModelDto returnRequestModel) =
                    await RequestAsync<ReturnRequestModelDto>(
                        endpoint: ApiDefaults.FindOrderEndpoint,
                        method: Method.Post,
                        body: findOrderModelDto);

                return (httpStatus, returnRequestModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, ReturnRequestModelDto)> GetReturnRequestModelAsync(
            int orderId)
        {
            // Loads the return-request model for one order with a GET, passing the id as an
            // encoded query parameter.
            try
            {
                (HttpStatusCode httpStatus, ReturnRequestModelDto returnRequestModel) =
                    await RequestAsync<ReturnRequestModelDto>(
                        endpoint: ApiDefaults.ReturnRequestEndpoint, method: Method.Get,
                        queryParameters: new[]
                        {
                            new RestSharp.QueryParameter(name: "orderId", value: orderId.ToString(), encode: true)
                        });

                return (httpStatus, returnRequestModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, string)> SubmitReturnRequestAsync(int orderId,
            ReturnRequestModelDto returnRequestModelDto)
        {
            // Submitting posts the model as the body and repeats the order id as a query
            // parameter, on the same endpoint used for loading. The full-response helper returns
            // the raw reply text instead of a deserialized object.
            try
            {
                var response = await RequestWithFullResponseAsync(
                    endpoint: ApiDefaults.ReturnRequestEndpoint,
                    method: Method.Post,
                    body: returnRequestModelDto,
                    queryParameters: new[]
                    {
                        new RestSharp.QueryParameter(name: "orderId", value: orderId.ToString(), encode: true)
                    });

                return (response.StatusCode, response.Content);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
