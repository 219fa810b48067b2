/*
 * Lists the signed-in customer's orders and opens one when tapped. The constructor sets
 * MultipleInitializations. InitializeAsync reads the currency and its position from secure
 * storage, then fetches the orders with the shimmer shown. Pull-to-refresh calls the same fetch
 * without the shimmer. Each successful fetch replaces CustomerOrders with a new collection and
 * relabels zero totals, and the finally block clears both loading flags whatever the outcome.
 * Tapping an order pushes OrderDetailsPage for that order's id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace DalvoZo.Core.ViewModels.Orders
{
    public sealed class OrdersPageViewModel : BaseViewModel
    {
        private readonly Services.Orders.IOrderService orderService;

        private ObservableRangeCollection<Models.Orders.OrderModel> customerOrders;

        public OrdersPageViewModel(Services.Orders.IOrderService orderService)
            : base(true)
        {
            this.orderService = orderService;

            MultipleInitializations = true;
        }

        /// <summary>
        /// Unlike CustomerOrders, these two properties raise no change notification when they are
        /// set.
        /// </summary>
        public string Currency { get; set; }

        public Domain.CurrencyPosition CurrencyPosition { get; set; }

        public ObservableRangeCollection<Models.Orders.OrderModel> CustomerOrders
        {
            get => customerOrders;
            set
            {
                customerOrders = value;
                OnPropertyChanged();
            }
        }

        public IAsyncCommand RefreshCommand =>
            new AsyncCommand(RefreshPulledAsync);

        public IAsyncCommand<Models.Orders.OrderModel> OrderCommand =>
            new AsyncCommand<Models.Orders.OrderModel>(OrderPressedAsync);

        #region BaseViewModel Members

        public override async Task InitializeAsync()
        {
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);

            // A missing stored key becomes 0 through Convert.ToInt32. Text that is not numeric
            // throws before the orders are fetched.
            CurrencyPosition = (Domain.CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),

                FetchOrdersAsync(true)
            });
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// The refresh keeps the shimmer hidden. The finally block of the fetch clears
        /// IsRefreshing.
        /// </summary>
        private async Task RefreshPulledAsync() =>
            await FetchOrdersAsync();

        private static async Task OrderPressedAsync(Models.Orders.OrderModel order)
        {
            if (order == null)
            {
                return;
            }

            // Only the order id is passed on, and the details page loads everything else itself.
            await Views.Common.MainPagesContainerPage.PushAsync(new Views.Orders.OrderDetailsPage(order.Id), true);
        }

        private async Task FetchOrdersAsync(bool isVisibleShimmer = false)
        {
            IsVisibleShimmer = isVisibleShimmer;

            try
            {
                var orders = await orderService.GetCustomerOrdersAsync();

                foreach (var order in orders)
                {
                    // Zero totals written with either decimal separator show as "Gratuit". Any
                    // other amount is kept as it is.
                    order.OrderTotal = order.OrderTotal == "0.00 lei" || order.OrderTotal == "0,00 lei" ? "Gratuit" : order.OrderTotal;
                }

                CustomerOrders = new ObservableRangeCollection<Models.Orders.OrderModel>(orders);
            }
            catch (Exception exception) when (exception is Helpers.CustomException customException)
            {
                ToastNotificationService.LongAlert(customException.Message);
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                // Both flags are cleared on every path, so neither the shimmer nor the refresh
                // indicator stays visible after a failure.
                IsVisibleShimmer = false;
                IsRefreshing = false;
            }
        }

        #endregion
    }
}
