/*
 * Loads and shows one order's details, and offers the actions available on that order.
 * InitializeAsync reads the stored currency and its position, then runs base initialization and
 * FetchOrderDetailsAsync for OrderId at the same time, so OrderId must be set before it is called.
 * The fetch maps the API result into OrderDetails, sets the company flags and zero-amount labels,
 * then fills Shipments and HasShipments. Each action command returns early while OrderDetails is
 * null, then calls an order or return-request API and navigates through MainPagesContainerPage.
 * The cancellation page receives HandleCancelOrderAsync, which re-runs the same fetch.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Orders
{
    public sealed class OrderDetailsPageViewModel : BaseViewModel
    {
        private readonly Services.Account.IAccountService accountService;
        private readonly ApiClient.Services.Account.IAccountApiService accountApiService;
        private readonly ApiClient.Services.Orders.IOrderApiService orderApiService;
        private readonly Services.Orders.IOrderService orderService;
        private readonly ApiClient.Services.Orders.IReturnRequestApiService returnRequestApiService;

        /// <summary>
        /// Stays null until the first successful fetch, and every action command checks for that.
        /// </summary>
        private Models.Orders.OrderDetailsModel orderDetails;
        private string currency;
        private Domain.CurrencyPosition currencyPosition;
        private ObservableRangeCollection<Models.Sundries.ShipmentDetailsModel> shipments;
        private bool hasShipments;

        public OrderDetailsPageViewModel(
            Services.Account.IAccountService accountService,
            ApiClient.Services.Account.IAccountApiService accountApiService,
            ApiClient.Services.Orders.IOrderApiService orderApiService,
            Services.Orders.IOrderService orderService,
            ApiClient.Services.Orders.IReturnRequestApiService returnRequestApiService)
            : base(true)
        {
            this.accountService = accountService;
            this.accountApiService = accountApiService;
            this.orderApiService = orderApiService;
            this.orderService = orderService;
            this.returnRequestApiService = returnRequestApiService;
        }

        /// <summary>
        /// Set by whoever creates the view model. The fetches, including the reload after
        /// cancelling, read it, while the action commands use OrderDetails.Id instead.
        /// </summary>
        public int OrderId { get; set; }

        public Models.Orders.OrderDetailsModel OrderDetails
        {
            get => orderDetails;
            private set
            {
                orderDetails = value;
                OnPropertyChanged();
            }
        }

        public string Currency
        {
            get => currency;
            set
            {
                currency = value;
                OnPropertyChanged();
            }
        }

        public Domain.CurrencyPosition CurrencyPosition
        {
            get => currencyPosition;
            set
            {
                currencyPosition = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<Models.Sundries.ShipmentDetailsModel> Shipments
        {
            get => shipments;
            set
            {
                // Assigning the same collection instance again raises no notification.
                // FetchShipmentsAsync always builds a new collection, so each load does notify.
                if (Equals(value, shipments))
                {
                    return;
                }

                shipments = value;
                OnPropertyChanged();
            }
        }

        public bool HasShipments
        {
            get => hasShipments;
            set
            {
                hasShipments = value;
                OnPropertyChanged();
            }
        }

        public IAsyncCommand<int> ProductCommand =>
            new AsyncCommand<int>(ProductPressedAsync);

        public IAsyncCommand ReOrderCommand =>
            new AsyncCommand(ReOrderPressedAsync);

        public IAsyncCommand CancelCommand =>
            new AsyncCommand(CancelPressedAsync);

        public IAsyncCommand RefundCommand =>
            new AsyncCommand(RefundPressedAsync);

        public IAsyncCommand RetryPaymentCommand =>
            new AsyncCommand(RetryPaymentPressedAsync);

        public IAsyncCommand DownloadInvoiceCommand =>
            new AsyncCommand(DownloadInvoicePressedAsync);

        public IAsyncCommand<string> ShipmentTrackerPressedCommand =>
            new AsyncCommand<string>(ShipmentTrackerPressedAsync);

        #region BaseViewModel Members

        public override async Task InitializeAsync()
        {
            // Secure storage returns null for a missing key, and the currency text is then null.
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);

            // Convert.ToInt32 turns a null string into 0, so a missing key gives the enum value 0.
            // A stored value that is not numeric throws here, before the order fetch starts.
            CurrencyPosition = (Domain.CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

            // Base initialization and the order fetch run concurrently, and this completes once
            // both have finished.
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),

                FetchOrderDetailsAsync(OrderId)
            });
        }

        #endregion

        #region Utility Methods

        private static async Task ProductPressedAsync(int productId)
        {
            // A product id of zero or less is ignored, so an item without a product id does not
            // navigate.
            if (productId <= default(int))
            {
                return;
            }

            await Views.Common.MainPagesContainerPage.PushAsync(new Views.Products.ProductDetailsPage(productId), true);
        }

        private async Task ReOrderPressedAsync()
        {
            if (OrderDetails == null)
            {
                return;
            }

            // Only the status code is used and the response body is discarded.
            var (statusCode, _) = await orderApiService.ReOrderAsync(OrderDetails.Id);

            if (statusCode != HttpStatusCode.OK)
            {
                return;
            }

            // Only after a successful reorder does it return to the root page, signal that the
            // cart items changed and switch the tab bar to the shopping cart.
            await Views.Common.MainPagesContainerPage.PopToRootAsync(true);
            Views.Common.MainPagesContainerPage.TriggerShoppingCartItemsModified();
            Views.Common.MainPagesContainerPage.CurrentNavigationBarPage = Domain.NavigationBarPage.ShoppingCart;
        }

        private async Task CancelPressedAsync()
        {
            if (OrderDetails == null)
            {
                return;
            }

            // The cancellation page receives the order id and a callback. The page decides when to
            // invoke the callback, which reloads this order.
            await Views.Common.MainPagesContainerPage.PushAsync(new Views.Orders.OrderCancellationPage(OrderDetails.Id, HandleCancelOrderAsync), true);
        }

        private async Task RefundPressedAsync()
        {
            if (OrderDetails == null)
            {
                return;
            }

            var (statusCode, returnRequest) = await returnRequestApiService.GetReturnRequestModelAsync(OrderDetails.Id);

            // A failed call or an empty body shows a short toast, and the user stays on this page.
            if (statusCode != HttpStatusCode.OK || returnRequest == null)
            {
                ToastNotificationService.ShortAlert("Problemă la preluarea datelor");

                return;
            }

            // The API result is converted with the shared mapper into the model the return page
            // takes.
            var returnRequestModel = App.Mapper.Map<Core.Models.GuestReturnRequest.ReturnRequestModel>(returnRequest);

            await Views.Common.MainPagesContainerPage.PushAsync(new Views.Orders.ReturnOrderPage(OrderDetails.Id, returnRequestModel), true);
        }

        private async Task RetryPaymentPressedAsync()
        {
            if (OrderDetails == null)
            {
                return;
            }

            // Any status other than OK leaves the user here, with no message.
            var (statusCode, link) = await orderApiService.RePostPaymentAsync(OrderDetails.Id);

            if (statusCode == HttpStatusCode.OK)
            {
                await Views.Common.MainPagesContainerPage.PushAsync(new Views.Payment.RedirectForPaymentPage(link), true);
            }
        }

        private async Task DownloadInvoicePressedAsync()
        {
            if (OrderDetails == null)
            {
                return;
            }

            var localStorageService = DependencyService.Get<Services.DependencyServices.ILocalStorageService>(DependencyFetchTarget.GlobalInstance);
            // The endpoint template is formatted with the order id and joined to the base URL with
            // a slash. For order 42 the saved file is named Invoice-42.pdf.
            string url = $"{ApiClient.ApiDefaults.BaseApiUrl}/{string.Format(ApiClient.ApiDefaults.DownloadInvoiceEndpoint, OrderDetails.Id)}";
            string filename = $"Invoice-{OrderDetails.Id}.pdf";

            var headers = new Dictionary<string, string>();
            // The download request carries the current customer's token as a bearer Authorization
            // header.
            headers.Add("Authorization", $"Bearer {await accountApiService.GetCurrentCustomerTokenAsync()}");

            await localStorageService.DownloadFileAsync(url, filename, headers);
        }

        /// <summary>
        /// Its signature matches an event handler so it can be passed as the cancellation callback.
        /// It reloads by OrderId.
        /// </summary>
        private async void HandleCancelOrderAsync(object sender, EventArgs e) =>
            await FetchOrderDetailsAsync(OrderId);

        private async Task FetchOrderDetailsAsync(int orderId)
        {
            // The shimmer covers the whole load, shipments included. The finally block hides it on
            // every path, including the early returns.
            IsVisibleShimmer = true;

            try
            {
                var (statusCode, orderDetailsDto) = await orderApiService.GetOrderDetailsAsync(orderId);

                // A 401 logs the user out and leaves OrderDetails as it was.
                if (statusCode == HttpStatusCode.Unauthorized)
                {
                    await accountService.LogoutAsync();

                    return;
                }

                // Any other status besides OK returns silently and keeps the previously shown
                // details.
                if (statusCode != HttpStatusCode.OK)
                {
                    return;
                }

                var orderDetails = App.Mapper.Map<Models.Orders.OrderDetailsModel>(orderDetailsDto);
                // IsNotEmptyCompany is true only when the company text is non-empty. The shipping
                // address may be absent, so it is checked for null before its flag is set.
                orderDetails.BillingAddress.IsNotEmptyCompany = !string.IsNullOrEmpty(orderDetails.BillingAddress.Company);

                if (orderDetails.ShippingAddress != null)
                {
                    orderDetails.ShippingAddress.IsNotEmptyCompany = !string.IsNullOrEmpty(orderDetails.ShippingAddress.Company);
                }

                foreach (var item in orderDetails.Items)
                {
                    // A zero subtotal written with either decimal separator becomes the label
                    // "Gratuit". For example, "0,00 lei" is replaced and "12,50 lei" is kept, and
                    // other spellings such as "0 lei" pass through unchanged.
                    item.SubTotal = item.SubTotal == "0.00 lei" || item.SubTotal == "0,00 lei" ? "Gratuit" : item.SubTotal;
                }

                orderDetails.OrderTotal = orderDetails.OrderTotal == "0.00 lei" || orderDetails.OrderTotal == "0,00 lei" ? "Gratuit" : orderDetails.OrderTotal;

                // The model is assigned only after all adjustments, so the view gets the finished
                // object in one change notification.
                OrderDetails = orderDetails;

                // Shipments load after the details are assigned. An exception here is caught
                // below, and the details stay shown.
                await FetchShipmentsAsync(orderId);
            }
            catch (Exception exception)
            {
                // Any exception, from the API call, the mapping or the shipments, is shown as a
                // long toast with its message.
                ToastNotificationService.LongAlert(exception.Message);
            }
            finally
            {
                IsVisibleShimmer = false;
            }
        }

        private async Task FetchShipmentsAsync(int orderId)
        {
            // A null result or a null ShipmentDetails becomes an empty list, so Shipments is never
            // null after this runs.
            var shipmentsModel = (await orderService.GetOrderShipmentsAsync(orderId))?.ShipmentDetails ?? new List<Models.Sundries.ShipmentDetailsModel>();

            Shipments = new ObservableRangeCollection<Models.Sundries.ShipmentDetailsModel>(shipmentsModel);

            foreach (var shipment in Shipments)
            {
                // Each entry's value collection is flattened into one Events list in entry order.
                // For example, groups of 2 and 3 events give 5 events.
                shipment.Events = new ObservableRangeCollection<Models.Sundries.ShipmentStatusEventModel>(
                    shipment.ShipmentEvents.SelectMany(s => s.Value));
            }

            // False when there are no shipments.
            HasShipments = Shipments.Any();
        }

        private async Task ShipmentTrackerPressedAsync(string trackingUrl)
        {
            // IsBusy is raised even when the URL is null or empty. In that case the launcher is
            // skipped and the flag is cleared again.
            IsBusy = true;

            if (!string.IsNullOrEmpty(trackingUrl))
            {
                await Launcher.OpenAsync(trackingUrl);
            }

            IsBusy = false;
        }

        #endregion
    }
}
