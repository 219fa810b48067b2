/*
 * Builds the order-cancellation page, giving its view model the order id and event handler before
 * the XAML loads.
 */
using System;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderCancellationPage : BaseContentPage<OrderCancellationPageViewModel>
    {
        public OrderCancellationPage(int orderId, EventHandler orderCancelledEvent)
        {
            // BindingContext must already be an OrderCancellationPageViewModel here; any other
            // type makes the cast throw.
            var orderCancellationPageViewModel = (OrderCancellationPageViewModel) BindingContext;
            orderCancellationPageViewModel.OrderId = orderId;
            orderCancellationPageViewModel.OrderCancelledEvent = orderCancelledEvent;

            // Runs after the view model is filled, so XAML bindings start with the given order id.
            InitializeComponent();

            ResolveStatusBarHeight();
        }
    }
}
