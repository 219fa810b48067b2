/*
 * Cancels the order in OrderId with the reason bound from the page, then pops the page and shows a
 * confirmation toast. A non-OK status is turned into an exception so it lands in the same catch as
 * service errors. The finally block clears IsBusy and raises OrderCancelledEvent.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Services.Orders;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Orders
{
    public sealed class OrderCancellationPageViewModel : BaseViewModel
    {
        private readonly IOrderApiService orderApiService;
        private string cancelOrderReason;
        
        public OrderCancellationPageViewModel(IOrderApiService orderApiService) : 
            base(hasNoInternetContent: true)
        {
            this.orderApiService = orderApiService;
        }
        public int OrderId { get; set; }
        public string CancelOrderReason
        {
            get => cancelOrderReason;
            set
            {
                cancelOrderReason = value;
                OnPropertyChanged();
            }
        }
        public IAsyncCommand CancelOrderCommand
        {
            // Each read of this property builds a new AsyncCommand around CancelOrderPressedAsync.
            get => new AsyncCommand(CancelOrderPressedAsync);
        }
        public EventHandler OrderCancelledEvent { get; set; }
        
        private async Task CancelOrderPressedAsync()
        {
            IsBusy = true;
            try
            {
                var (cancelOrderStatus, _) = await orderApiService.CancelOrderAsync(OrderId, CancelOrderReason);
                // A plain Exception is not a CustomException, so a non-OK status always ends in
                // the generic error toast, never a server message.
                if(cancelOrderStatus != HttpStatusCode.OK)
                    throw new Exception(); 
                await MainPagesContainerPage.PopAsync(animated: true);
                ToastNotificationService.ShortAlert("Comanda a fost anulată");
            }
            catch (Exception ex)
            {
                // Only a CustomException's own message is shown to the user, as a long toast;
                // anything else gets the generic short message.
                if (ex is CustomException exception)
                    ToastNotificationService.LongAlert(exception.Message);
                else ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                // Runs after success and failure alike, so subscribers are notified even when the
                // order was not cancelled.
                OrderCancelledEvent.Invoke(sender: null, e: null);
                IsBusy = false;
            }
        }
    }
}
