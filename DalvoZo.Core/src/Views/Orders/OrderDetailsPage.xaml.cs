/*
 * Opens details for one order. The id is stored on the view model before the XAML loads, and
 * status bar spacing is applied afterwards.
 */
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {
        public OrderDetailsPage(int orderId)
        {
            ((OrderDetailsPageViewModel)BindingContext).OrderId = orderId;
            
            InitializeComponent();

            ResolveStatusBarHeight();
        }
    }
}
