/*
 * Wraps the customer order endpoints: listing orders, reading one order's details and shipments,
 * reordering, retrying payment and cancelling. For details, reorder and payment retry, the order
 * id is formatted into the endpoint path. For cancel and shipments, it is sent as an encoded
 * orderId query parameter. Exceptions become ApiDefaults.ClientExceptionStatusCode. The payload is
 * then null, except in the payment retry, which returns an empty string.
 */
using DalvoZo.Core.ApiClient.Dtos.Orders;
using DalvoZo.Core.ApiClient.Dtos.Sundries;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Orders
{
    /// <inheritdoc />
    public sealed class OrderApiService : BaseApiService, IOrderApiService
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="accountApiService">Account Api Service</param>
        public OrderApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, IList<OrderDto>)> GetAllCustomerOrdersAsync()
        {
            try
            {
                (HttpStatusCode httpStatus,
                    CustomerOrdersResponse customerOrdersResponse) = await RequestAsync<CustomerOrdersResponse>(ApiDefaults.CustomerOrdersEndpoint, Method.Get);

                // A null response or a null Orders list is replaced with an empty list. On any
                // returned status, including an error code, callers therefore get a non-null list;
                // only the exception path below returns null.
                return (httpStatus, customerOrdersResponse?.Orders ?? new List<OrderDto>());
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, OrderDetailsDto)> GetOrderDetailsAsync(
            int orderId)
        {
            // The order id fills the template's first format placeholder, so an id of 42 replaces
            // {0} with "42" in the path.
            try
            {
                (HttpStatusCode httpStatus, OrderDetailsDto model) = await RequestAsync<OrderDetailsDto>(
                    string.Format(ApiDefaults.OrderDetailsEndpoint, orderId), Method.Get);
                return (httpStatus, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, string)> ReOrderAsync(int orderId)
        {
            // The reply is read as a plain string and passed back unchanged as the reorder result.
            try
            {
                (HttpStatusCode httpStatus, string id) = await RequestAsync<string>(
                    string.Format(ApiDefaults.ReorderEndpoint, orderId), Method.Get);
                return (httpStatus, id);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, string)> RePostPaymentAsync(int orderId)
        {
            // The full-response helper is used so the raw body text is returned whatever its
            // format, with no deserialization.
            try
            {
                var resp = await RequestWithFullResponseAsync(
                    string.Format(ApiDefaults.RetryPaymentEndpoint, orderId), Method.Get);

                return (resp.StatusCode, resp.Content);
            }
            catch
            {
                // Unlike every other method in this class, the failure path returns an empty
                // string rather than null for the content.
                return (ApiDefaults.ClientExceptionStatusCode, string.Empty);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, string)> CancelOrderAsync(int orderId, string reason = "")
        {
            // The order id and the cancellation reason both go as encoded query parameters on a
            // POST with no body. When the caller omits the reason, it defaults to an empty string.
            try
            {
                (HttpStatusCode httpStatus, string message) = await RequestAsync<string>(
                    ApiDefaults.CancelOrderEndpoint,
                    method: Method.Post,
                    queryParameters: new List<QueryParameter>()
                    {
                        new QueryParameter(name: "orderId", value: orderId.ToString(), encode: true),
                        new QueryParameter(name: "reason", value: reason, encode: true)
                    });
                return (httpStatus, message);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode, ShipmentTrackerDto)>
            GetOrderShipmentsAsync(int orderId)
        {
            // Shipment tracking for one order is a GET with the id as an encoded query parameter,
            // read into ShipmentTrackerDto.
            try
            {
                (HttpStatusCode httpStatus,
                    ShipmentTrackerDto shipmentDetailModel) = await RequestAsync<ShipmentTrackerDto>(
                        ApiDefaults.OrderShipmentsEndpoint,
                        method: Method.Get,
                        queryParameters: new List<QueryParameter>()
                        {
                            new QueryParameter(name: "orderId", value: orderId.ToString(), encode: true)
                        });

                return (httpStatus, shipmentDetailModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
