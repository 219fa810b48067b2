/*
 * Declares the customer's order calls: listing all orders, loading one order's details,
 * reordering, reposting payment, cancelling, and reading shipment tracking. Every call except the
 * listing takes the order id and returns the status code with a typed or string body.
 */
using DalvoZo.Core.ApiClient.Dtos.Orders;
using DalvoZo.Core.ApiClient.Dtos.Sundries;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Orders
{
    public interface IOrderApiService
    {
        public Task<(HttpStatusCode, IList<OrderDto>)> GetAllCustomerOrdersAsync();
        public Task<(HttpStatusCode, OrderDetailsDto)> GetOrderDetailsAsync(int orderId);
        public Task<(HttpStatusCode, string)> ReOrderAsync(int orderId);
        public Task<(HttpStatusCode, string)> RePostPaymentAsync(int orderId);
        /// <summary>
        /// reason defaults to an empty string, so a cancel can be made without giving one.
        /// </summary>
        public Task<(HttpStatusCode, string)> CancelOrderAsync(int orderId, string reason = "");
        public Task<(HttpStatusCode, ShipmentTrackerDto)> GetOrderShipmentsAsync(int orderId);
    }
}
