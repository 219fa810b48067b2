/*
 * Builds the order actions area of the order details page as a vertical stack of controls bound to
 * the page's view model. It holds a label for the decimal part of the order total, three buttons
 * whose visibility follows order flags and whose taps run view model commands, and a busy
 * indicator.
 */
using System.Net.Http;
using DalvoZo.Core.Services.Security;
using DalvoZo.Core.ViewModels.Orders;
using DalvoZo.Core.Views;
using DalvoZo.Core.Models.Login;
using DalvoZo.Core.Models.Orders;
using DalvoZo.Core.Common.Infrastructure;
using DalvoZo.Core.Requests;
using DalvoZo.Core.Services;
using DalvoZo.Core.Services.Local;
using DalvoZo.Core.Views.PopupViews;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {
        /// <summary>
        /// Each call makes new controls and keeps no references to them. The bindings resolve only
        /// after the returned layout is placed where it inherits the view model as its
        /// BindingContext.
        /// </summary>
        private View CreateOrderActionsSection()
        {
            var totalDecimalPartLabel = new Label();
            // This string path is not checked at compile time, so a renamed property silently
            // leaves the label empty.
            totalDecimalPartLabel.SetBinding(Label.TextProperty, "OrderDetails.OrderTotalValue.DecimalPart");

            var reOrderButton = new Button();
            reOrderButton.SetBinding(VisualElement.IsVisibleProperty, "OrderDetails.IsReOrderAllowed");
            // Using nameof keeps command bindings checked at compile time, unlike the OrderDetails
            // paths.
            reOrderButton.SetBinding(Button.CommandProperty, nameof(OrderDetailsPageViewModel.ReOrderCommand));

            var cancelButton = new Button();
            cancelButton.SetBinding(VisualElement.IsVisibleProperty, "OrderDetails.ShowCancelButton");
            cancelButton.SetBinding(Button.CommandProperty, nameof(OrderDetailsPageViewModel.CancelCommand));

            var refundButton = new Button();
            refundButton.SetBinding(VisualElement.IsVisibleProperty, "OrderDetails.IsReturnRequestAllowed");
            refundButton.SetBinding(Button.CommandProperty, nameof(OrderDetailsPageViewModel.RefundCommand));

            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(OrderDetailsPageViewModel.IsBusy));
            // Binding visibility to IsBusy as well makes the idle indicator take no space.
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(OrderDetailsPageViewModel.IsBusy));

            // The children are listed top to bottom, since StackLayout stacks vertically by
            // default.
            return new StackLayout
            {
                Children =
                {
                    totalDecimalPartLabel,
                    reOrderButton,
                    cancelButton,
                    refundButton,
                    busyIndicator
                }
            };
        }
    }
}
