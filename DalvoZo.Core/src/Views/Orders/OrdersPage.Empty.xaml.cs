using Xamarin.Forms.Xaml;
using DalvoZo.Core.Models.Orders;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Orders
{
    public sealed partial class OrdersPage : BaseContentPage<OrdersPageViewModel>
    {
    }
}
