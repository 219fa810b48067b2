using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using DalvoZo.Core.Extensions.Xamarin.Forms;
using DalvoZo.Core.Models.Sundries;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlFilePath("Views\\Orders\\OrderDetailsPage.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {
    }
}
