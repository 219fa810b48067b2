/*
 * Reads the customer's orders and, for a single order id, its shipments with their tracking
 * details.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.Orders
{
    public interface IOrderService
    {
        Task<IList<Models.Orders.OrderModel>> GetCustomerOrdersAsync();
        Task<Models.Sundries.ShipmentTrackerModel> GetOrderShipmentsAsync(int orderId);
    }
}
