using DalvoZo.Core.Helpers.Enums;
using DalvoZo.Core.ViewModels.Orders;
using RestSharp;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {
    }
}
