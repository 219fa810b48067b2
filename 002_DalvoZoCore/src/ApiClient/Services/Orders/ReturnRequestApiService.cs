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
        public async Task<(HttpStatusCode httpStatus, FindOrderModelDto model)> GetFindOrderModelAsync()
        {
            try
            {
                (HttpStatusCode httpStatus,
                    FindOrderModelDto findOrderModel) = await RequestAsync<FindOrderModelDto>(ApiDefaults.FindOrderEndpoint);

                return (httpStatus, findOrderModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode httpStatus, ReturnRequestModelDto model)> FindOrderAsync(
            FindOrderModelDto findOrderModelDto)
        {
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
        public async Task<(HttpStatusCode httpStatus, ReturnRequestModelDto model)> GetReturnRequestModelAsync(
            int orderId)
        {
            try
            {
                (HttpStatusCode httpStatus, ReturnRequestModelDto returnRequestModel) =
                    await RequestAsync<ReturnRequestModelDto>(
                        endpoint: ApiDefaults.ReturnRequestEndpoint,
                        parameters: new[]
                        {
                            new RestSharp.QueryParameter(name: "orderId", value: orderId.ToString(), urlEncode: true)
                        });

                return (httpStatus, returnRequestModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode httpStatus, string id)> SubmitReturnRequestAsync(int orderId,
            ReturnRequestModelDto returnRequestModelDto)
        {
            try
            {
                var response = await RequestWithFullResponseAsync(
                    endpoint: ApiDefaults.ReturnRequestEndpoint,
                    method: Method.Post,
                    body: returnRequestModelDto,
                    parameters: new[]
                    {
                        new RestSharp.QueryParameter(name: "orderId", value: orderId.ToString(), urlEncode: true)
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
