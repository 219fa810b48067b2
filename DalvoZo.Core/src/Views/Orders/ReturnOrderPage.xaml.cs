/*
 * Builds the return-order page by loading the order id and return request into the page's view
 * model, preparing its order items, then building the layout.
 */
using DalvoZo.Core.Controls;
using DalvoZo.Core.Models.GuestReturnRequest;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ReturnOrderPage : BaseContentPage<ReturnOrderPageViewModel>
    {
        public ReturnOrderPage(int orderId, ReturnRequestModel returnRequestModel)
        {
            // BindingContext must already hold a ReturnOrderPageViewModel here, before
            // InitializeComponent runs.
            ReturnOrderPageViewModel returnOrderPageViewModel = (ReturnOrderPageViewModel)this.BindingContext;
            returnOrderPageViewModel.ReturnRequestModel = returnRequestModel;
            returnOrderPageViewModel.OrderId = orderId;
            returnOrderPageViewModel.PrepareOrderItems();
            InitializeComponent();
            ResolveStatusBarHeight();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // BankDropDown exists only after InitializeComponent; on a 375-wide screen it gets
                // 291.
                BankDropDown.WidthRequest = Device.Info.ScaledScreenSize.Width - 84;            
            }
        }
    }
}
