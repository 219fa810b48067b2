/*
 * Loads the customer's back-in-stock subscriptions into a bindable list and lets the user tick
 * items, one at a time or all at once through CheckAll. Submitting posts the ticked set back as
 * form fields and replaces the list with the server's answer. Initialization and submit both set
 * IsBusy around the API call and turn any exception into a generic toast. Every list refresh
 * assigns a new collection, so the view is notified through the BackInStockSubscriptions setter.
 * Selecting an item opens its product page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Services.BackInStockSubscription;
using DalvoZo.Core.Models.BackInStock;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed class BackInStockPageViewModel : BaseViewModel
    {
        readonly IBackInStockSubscriptionApiService backInStockSubscriptionApiService;
        ObservableRangeCollection<BackInStockSubscription> backInStockSubscriptions;
        bool isAllChecked;

        public BackInStockPageViewModel(IBackInStockSubscriptionApiService backInStockSubscriptionApiService)
            : base(true)
        {
            this.backInStockSubscriptionApiService = backInStockSubscriptionApiService;
        }

        public ObservableRangeCollection<BackInStockSubscription> BackInStockSubscriptions
        {
            get { return backInStockSubscriptions; }
            set
            {
                backInStockSubscriptions = value;
                OnPropertyChanged("BackInStockSubscriptions");
            }
        }

        public bool IsAllChecked
        {
            get { return isAllChecked; }
            set
            {
                isAllChecked = value;
                OnPropertyChanged("IsAllChecked");
            }
        }

        public IAsyncCommand SubmitCommand => new AsyncCommand(SubmitPressedAsync);

        public IAsyncCommand<BackInStockSubscription> ItemSelectedCommand
            => new AsyncCommand<BackInStockSubscription>(ItemSelectedAsync);

        public override async Task InitializeAsync()
        {
            // Base initialization and the subscription load start together and are awaited as a
            // pair, so neither waits for the other.
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                PrepereInformationAsync()
            });
        }

        async Task SubmitPressedAsync()
        {
            // The list stays null until a load returns at least one subscription, so submitting
            // before that does nothing.
            if (BackInStockSubscriptions is null)
                return;
            IsBusy = true;
            try
            {
                // Each item becomes a field keyed "biss" plus its Id, valued "on" when ticked and
                // empty otherwise; for example, Id 7 ticked gives biss7=on. Duplicate Ids make
                // ToDictionary throw, which the catch turns into the error toast.
                var subscriptionsForm = BackInStockSubscriptions.ToDictionary(item => $"biss{item.Id}",
                                                                              item => item.IsItemCHecked ? "on" : "");
                // Assigning the collection to itself raises PropertyChanged without changing any
                // data.
                BackInStockSubscriptions = BackInStockSubscriptions;
                var (code, dto) = await backInStockSubscriptionApiService
                    .PostCustomerSubscriptionsAsync(subscriptionsForm);
                // The server's reply replaces the list, and every rebuilt item starts unticked.
                BackInStockSubscriptions =
                    new ObservableRangeCollection<BackInStockSubscription>(
                        dto.Subscriptions
                            .Select(
                                subscripiton =>
                                    new BackInStockSubscription
                                    {
                                        Id = subscripiton.Id,
                                        ProductId = subscripiton.ProductId,
                                        ProductName = subscripiton.ProductName,
                                        SeName = subscripiton.SeName,
                                        IsItemCHecked = false
                                    }).ToList());
                IsBusy = false;
            }
            catch
            {
                IsBusy = false;
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        static async Task ItemSelectedAsync(BackInStockSubscription backInStockSubscription)
        {
            // A null selection is ignored; otherwise the product page opens by ProductId.
            if (backInStockSubscription is null)
                return;
            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(backInStockSubscription.ProductId), animated: true);
        }

        async Task PrepereInformationAsync()
        {
            IsBusy = true;
            try
            {
                // Only the second tuple element is used; the first part of the result is ignored.
                var dto = (await backInStockSubscriptionApiService.GetCustomerSubscriptionsAsync(1)).Item2;
                // With an empty result, the previous collection, possibly still null, is kept
                // rather than cleared.
                if (dto.Subscriptions.Count > 0)
                    BackInStockSubscriptions =
                        new ObservableRangeCollection<BackInStockSubscription>(
                            dto.Subscriptions
                                .Select(
                                    subscripiton =>
                                        new BackInStockSubscription
                                        {
                                            Id = subscripiton.Id,
                                            ProductId = subscripiton.ProductId,
                                            ProductName = subscripiton.ProductName,
                                            SeName = subscripiton.SeName,
                                            IsItemCHecked = false
                                        }).ToList());
                IsAllChecked = false;
                IsBusy = false;
            }
            catch
            {
                IsBusy = false;
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Copies IsAllChecked onto every item, then assigns a new collection built from the same
        /// items, so the setter notifies the view of the change.
        /// </summary>
        public void CheckAll()
        {
            if (BackInStockSubscriptions is null)
                return;
            var list = BackInStockSubscriptions.ToList();
            foreach (var item in list)
            {
                item.IsItemCHecked = IsAllChecked;
            }
            BackInStockSubscriptions = new ObservableRangeCollection<BackInStockSubscription>(list);
        }
    }
}
