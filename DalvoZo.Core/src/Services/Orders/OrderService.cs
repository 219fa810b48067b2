/*
 * Loads the signed-in customer's orders, and the shipment tracking for one order, from the order
 * API client and maps them to models. On Unauthorized both methods log out and then return an
 * empty model instead of throwing. Any other non-OK status or missing DTO throws a CustomException
 * with the generic message.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.ApiClient.Services.Orders;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Services.Account;

namespace DalvoZo.Core.Services.Orders
{
    public sealed class OrderService : IOrderService
    {
        private readonly IAccountService accountService;
        private readonly IOrderApiService orderApiService;

        public OrderService(IAccountService accountService, IOrderApiService orderApiService)
        {
            this.accountService = accountService;
            this.orderApiService = orderApiService;
        }

        public async Task<IList<Models.Orders.OrderModel>> GetCustomerOrdersAsync()
        {
            var (httpStatusCode, ordersList) = await orderApiService.GetAllCustomerOrdersAsync();
            if (httpStatusCode == HttpStatusCode.Unauthorized)
            {
                await accountService.LogoutAsync();
                // Returning an empty list rather than null spares callers a null check after the
                // logout.
                return new List<Models.Orders.OrderModel>();
            }

            if (httpStatusCode != HttpStatusCode.OK || ordersList == null)
                throw new CustomException(Defaults.GenericErrorMessage);

            // Because of the ?? fallback, a successful call never returns null to the caller.
            return App.Mapper.Map<IList<Models.Orders.OrderModel>>(ordersList) ??
                   new List<Models.Orders.OrderModel>();
        }

        public async Task<Models.Sundries.ShipmentTrackerModel> GetOrderShipmentsAsync(int orderId)
        {
            var (httpStatusCode, shipmentTrackerDto) = await orderApiService.GetOrderShipmentsAsync(orderId);
            if (httpStatusCode == HttpStatusCode.Unauthorized)
            {
                await accountService.LogoutAsync();
                return new Models.Sundries.ShipmentTrackerModel();
            }

            // The throw expression sits inside the conditional so one return covers both paths; if
            // mapping gives null, a new empty ShipmentTrackerModel is returned instead.
            return httpStatusCode != HttpStatusCode.OK || shipmentTrackerDto == null
                ? throw new CustomException(Defaults.GenericErrorMessage)
                : App.Mapper.Map<Models.Sundries.ShipmentTrackerModel>(shipmentTrackerDto) ??
                  new Models.Sundries.ShipmentTrackerModel();
        }
    }
}
