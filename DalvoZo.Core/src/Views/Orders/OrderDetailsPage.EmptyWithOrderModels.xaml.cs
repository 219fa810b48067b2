using DalvoZo.Core.Models.Orders;
using DalvoZo.Core.ViewModels.Orders;
using DalvoZo.Core.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {

    }
}
