/*
 * Maps an order status to a display colour through a switch; three statuses get their own colour
 * and every other value shares the default.
 */
using DalvoZo.Core.ApiClient.Domain.Orders;
using Xamarin.Forms;

namespace DalvoZo.Core.Mapping
{
    public static class OrderStatusExtensions
    {
        // Same values as Orange, Blue, Green and Red in Views/Colors.xaml
        public static Color GetOrderStatusColor(this OrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case OrderStatus.Processing:
                    return Color.FromHex("#00C0EF");
                case OrderStatus.Complete:
                    return Color.FromHex("#00A65A");
                case OrderStatus.Cancelled:
                    return Color.FromHex("#DD4B39");
                // Also catches any numeric value cast to OrderStatus that matches no named case,
                // so an unknown status still gets a colour.
                default:
                    return Color.FromHex("#F39C12");
            }
        }
    }
}
