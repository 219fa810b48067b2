/*
 * Builds the orders page from its compiled XAML, then adjusts its layout for the status bar
 * height.
 */
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrdersPage : BaseContentPage<OrdersPageViewModel>
    {
        public OrdersPage()
        {
            InitializeComponent();

            ResolveStatusBarHeight();
        }
    }
}
