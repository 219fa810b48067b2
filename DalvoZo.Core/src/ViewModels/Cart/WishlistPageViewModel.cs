/*
 * Loads the signed-in user's wishlist from the wishlist API, turns each returned item into a
 * display model with computed row heights, price labels and a gift flag, and exposes commands to
 * change quantities, remove items, move an item to the cart, share the list and open the side
 * menu. InitializeAsync reads the currency settings from SecureStorage and then loads the list,
 * and pull-to-refresh reloads it through the same FetchWishlistItemsAsync path. Each mutating
 * command first asks the shopping cart service for current counts, then calls the wishlist API and
 * shows a toast. None of them edits WishlistItems in place; on success they call
 * MainPagesContainerPage.TriggerShoppingCartItemsModified. IsBusy brackets each mutation, and
 * IsVisibleShimmer brackets the initial and refresh loads.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
using DalvoZo.Core.ApiClient.Dtos.Wishlist;
using DalvoZo.Core.ApiClient.Services.Wishlist;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.Services.ShoppingCart;
using DalvoZo.Core.ViewModels.Common;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Cart
{
    public sealed class WishlistPageViewModel : BaseViewModel
    {
        #region Fields

        private readonly IShoppingCartService shoppingCartService;
        private readonly IWishlistApiService wishlistApiService;

        /// <summary>
        /// Cleared at the start of every fetch and set again only when the wishlist response
        /// carries a WishlistUrl custom property.
        /// </summary>
        private string shareUrl;
        private ObservableRangeCollection<ShoppingCartItemModel> wishlistItems;

        /// <summary>
        /// Both currency fields are filled once per InitializeAsync from SecureStorage and are only
        /// exposed for binding here.
        /// </summary>
        private string currency;
        private CurrencyPosition currencyPosition;

        #endregion

        #region Constructors

        public WishlistPageViewModel(
            IShoppingCartService shoppingCartService,
            IWishlistApiService wishlistApiService) : base(true)
        {
            this.shoppingCartService = shoppingCartService;
            this.wishlistApiService = wishlistApiService;

            MultipleInitializations = true;

            // Device pixel size requested for product images, sent with every GetWishlistAsync
            // call. For example, a scaling factor of 2.75 gives 280.5, which Convert.ToInt32
            // rounds to the even value 280.
            ProductImageSize = Convert.ToInt32(102 * Device.Info.ScalingFactor);

            WishlistItems = new ObservableRangeCollection<ShoppingCartItemModel>();
        }

        #endregion

        #region Properties

        private int ProductImageSize { get; }

        public ObservableRangeCollection<ShoppingCartItemModel> WishlistItems
        {
            get => wishlistItems;
            set
            {
                wishlistItems = value;
                OnPropertyChanged(nameof(WishlistItems));
            }
        }

        public string ShareUrl
        {
            get => shareUrl;
            set
            {
                shareUrl = value;
                OnPropertyChanged(nameof(ShareUrl));
            }
        }

        public string Currency
        {
            get => currency;
            set
            {
                currency = value;
                OnPropertyChanged(nameof(Currency));
            }
        }

        public CurrencyPosition CurrencyPosition
        {
            get => currencyPosition;
            set
            {
                currencyPosition = value;
                OnPropertyChanged(nameof(CurrencyPosition));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each of these expression-bodied properties builds a new AsyncCommand on every get, so a
        /// binding receives a fresh instance each time it reads the property.
        /// </summary>
        public IAsyncCommand SideMenuCommand => new AsyncCommand(SideMenuPressedAsync);

        public IAsyncCommand ShareCommand => new AsyncCommand(SharePressedAsync);

        public IAsyncCommand RefreshCommand => new AsyncCommand(RefreshPulledAsync);

        public IAsyncCommand<ShoppingCartItemModel> ProductCommand => new AsyncCommand<ShoppingCartItemModel>(ProductPressedAsync);

        public IAsyncCommand<ShoppingCartItemModel> IncreseQuantityCommand => new AsyncCommand<ShoppingCartItemModel>(IncreseQuantityPressedAsync);

        public IAsyncCommand<ShoppingCartItemModel> DecreseQuantityCommand => new AsyncCommand<ShoppingCartItemModel>(DecreseQuantityPressedAsync);

        public IAsyncCommand<ShoppingCartItemModel> MoveToCartCommand => new AsyncCommand<ShoppingCartItemModel>(MoveToCartPressedAsync);

        public IAsyncCommand<ShoppingCartItemModel> RemoveProductCommand => new AsyncCommand<ShoppingCartItemModel>(RemoveProductPressedAsync);

        #endregion

        #region Methods

        public override async Task InitializeAsync()
        {
            // SecureStorage returns null for a missing key. Convert.ToInt32 turns a null string
            // into 0, so an unset position becomes the enum member with value 0.
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);
            CurrencyPosition = (CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));
            // The base initialization and the wishlist load run concurrently. The shimmer is
            // hidden only after both have finished; FetchWishlistItemsAsync catches its own
            // exceptions and reports them as toasts.
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                FetchWishlistItemsAsync()
            });
            IsVisibleShimmer = false;
        }

        private static Task SideMenuPressedAsync()
        {
            // The flyout opens only when the main navigation stack holds exactly its root page.
            // With a page pushed on top, the tap does nothing.
            var navigationStack = MainPagesContainerPage.MainNavigation.NavigationStack;
            if (navigationStack == null || navigationStack.Count != 1)
                return Task.CompletedTask;
            MainPagesContainerPage.FlyoutPage.IsPresented = true;
            return Task.CompletedTask;
        }

        private async Task SharePressedAsync()
        {
            // Counts are fetched again from the service rather than read from WishlistItems, so an
            // empty list on the server blocks sharing even if the page still shows stale rows.
            var cart = await shoppingCartService.GetShoppingCartItemsCountAsync();
            if (cart == null || cart.WishlistItemsCount <= 0)
            {
                ToastNotificationService.ShortAlert("Lista dumneavoastră de dorințe este goală");
                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                return;
            }
            // An empty ShareUrl means the last fetch returned no WishlistUrl, found no items, or
            // failed.
            if (string.IsNullOrEmpty(ShareUrl))
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                return;
            }
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = ShareUrl
            });
        }

        private async Task RefreshPulledAsync()
        {
            // FetchWishlistItemsAsync clears IsRefreshing in its finally block, so only the
            // shimmer has to be reset here.
            IsVisibleShimmer = true;
            await FetchWishlistItemsAsync();
            IsVisibleShimmer = false;
        }

        private static async Task ProductPressedAsync(ShoppingCartItemModel shoppingCartItem)
        {
            // Items not visible individually, which include the free gift rows flagged during
            // fetch, have no product details page to open.
            if (shoppingCartItem == null || !shoppingCartItem.VisibleIndividually)
                return;
            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(shoppingCartItem.ProductId), true);
        }

        private async Task IncreseQuantityPressedAsync(ShoppingCartItemModel shoppingCartItem)
        {
            if (shoppingCartItem == null)
                return;
            IsBusy = true;
            try
            {
                // The count check guards against acting on a list that is already empty on the
                // server. In that case it raises the modified trigger instead of calling the API.
                var cart = await shoppingCartService.GetShoppingCartItemsCountAsync();
                if (cart == null || cart.WishlistItemsCount <= 0)
                {
                    ToastNotificationService.ShortAlert("Lista dumneavoastră de dorințe este goală");
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                }
                else
                {
                    // Sends the new absolute quantity, not a delta: an item showing 3 is updated
                    // to 4. A null second tuple element counts as failure. The early return still
                    // runs the finally block, so IsBusy is reset.
                    var (_, result) = await wishlistApiService.UpdateWishlistAsync(shoppingCartItem.Id, shoppingCartItem.Quantity + 1);
                    if (result is null)
                    {
                        ToastNotificationService.ShortAlert("Cantitatea nu a fost modificată");
                        return;
                    }
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                    ToastNotificationService.ShortAlert("Cantitatea a fost modificată");
                }
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task DecreseQuantityPressedAsync(ShoppingCartItemModel shoppingCartItem)
        {
            if (shoppingCartItem == null)
                return;
            IsBusy = true;
            try
            {
                var cart = await shoppingCartService.GetShoppingCartItemsCountAsync();
                if (cart == null || cart.WishlistItemsCount <= 0)
                {
                    ToastNotificationService.ShortAlert("Lista dumneavoastră de dorințe este goală");
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                }
                else if ((shoppingCartItem.Quantity - 1) <= 0)
                {
                    ToastNotificationService.ShortAlert("Cantitatea nu a fost modificată");
                }
                else
                {
                    // Same absolute-quantity update as the increase path. For example, 3 is sent
                    // as 2, and the on-screen list changes only through the modified trigger.
                    var (_, result) = await wishlistApiService.UpdateWishlistAsync(shoppingCartItem.Id, shoppingCartItem.Quantity - 1);
                    if (result is null)
                    {
                        ToastNotificationService.ShortAlert("Cantitatea nu a fost modificată");
                        return;
                    }
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                    ToastNotificationService.ShortAlert("Cantitatea a fost modificată");
                }
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task RemoveProductPressedAsync(ShoppingCartItemModel shoppingCartItem)
        {
            if (shoppingCartItem == null)
                return;
            IsBusy = true;
            try
            {
                var cart = await shoppingCartService.GetShoppingCartItemsCountAsync();
                if (cart == null || cart.WishlistItemsCount <= 0)
                {
                    ToastNotificationService.ShortAlert("Lista dumneavoastră de dorințe este goală");
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                }
                else
                {
                    // Removal reuses the quantity update endpoint with quantity 0 rather than
                    // calling a separate delete call.
                    var (_, result) = await wishlistApiService.UpdateWishlistAsync(shoppingCartItem.Id, 0);
                    if (result is null)
                    {
                        ToastNotificationService.ShortAlert("Produsul nu a fost eliminat din lista de dorințe");
                        return;
                    }
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                    ToastNotificationService.ShortAlert("Produsul a fost eliminat din lista de dorințe");
                }
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task MoveToCartPressedAsync(ShoppingCartItemModel shoppingCartItem)
        {
            if (shoppingCartItem == null)
                return;
            IsBusy = true;
            try
            {
                // Unlike the quantity handlers, this path returns early on an empty list. The
                // finally block still clears IsBusy.
                var cart = await shoppingCartService.GetShoppingCartItemsCountAsync();
                if (cart == null || cart.WishlistItemsCount <= 0)
                {
                    ToastNotificationService.ShortAlert("Lista dumneavoastră de dorințe este goală");
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                    return;
                }
                // The item is moved by its wishlist item Id alone; no quantity is sent from the
                // client.
                var (_, result) = await wishlistApiService.AddItemToCartFromWishlistAsync(shoppingCartItem.Id);
                if (result is null)
                {
                    ToastNotificationService.ShortAlert("Produsul nu a fost mutat în coșul de cumpărături");
                    return;
                }
                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                ToastNotificationService.ShortAlert("Produsul a fost mutat în coșul de cumpărături");
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Pass false for fetchShoppingCartItemsCount to skip the separate counts request and leave
        /// the navigation bar badges untouched.
        /// </summary>
        public async Task FetchWishlistItemsAsync(bool fetchShoppingCartItemsCount = true)
        {
            try
            {
                // Clearing ShareUrl first means a failed or empty fetch leaves no link from an
                // earlier load, and sharing is refused.
                ShareUrl = null;
                WishlistItems ??= new ObservableRangeCollection<ShoppingCartItemModel>();
                if (fetchShoppingCartItemsCount)
                {
                    // The navigation bar's BindingContext is cast directly to
                    // NavigationBarViewModel, so this relies on the container page binding that
                    // type.
                    var navigationBarViewModel = (NavigationBarViewModel)MainPagesContainerPage.ContainerPage.NavigationBar.BindingContext;
                    var counts = await shoppingCartService.GetShoppingCartItemsCountAsync();
                    // Badge text is capped and blanked when zero: 150 becomes "99+", 5 becomes
                    // "5", and 0 becomes an empty string.
                    navigationBarViewModel.ShoppingCartItemsCount = counts.ShoppingCartItemsCount > 99 ? "99+" : counts.ShoppingCartItemsCount > 0 ? counts.ShoppingCartItemsCount.ToString() : string.Empty;
                    navigationBarViewModel.WishlistItemsCount = counts.WishlistItemsCount > 99 ? "99+" : counts.WishlistItemsCount > 0 ? counts.WishlistItemsCount.ToString() : string.Empty;
                }
                var result = await wishlistApiService.GetWishlistAsync(ProductImageSize);
                // Item2 of the tuple is the wishlist DTO. A missing or empty wishlist replaces the
                // bound collection with a new empty one and returns; the finally block still
                // resets IsRefreshing.
                if (result.Item2 == null || result.Item2.Items.Count == 0)
                {
                    WishlistItems = new ObservableRangeCollection<ShoppingCartItemModel>();
                    return;
                }
                if (result.Item2.CustomProperties.ContainsKey("WishlistUrl"))
                {
                    ShareUrl = result.Item2.CustomProperties["WishlistUrl"].ToString();
                }
                var shoppingCartItems = new List<ShoppingCartItemModel>();
                // AutoMapper converts the DTO items; every mapped item is then adjusted for
                // display before the list is published.
                foreach (var item in App.Mapper.Map<List<ShoppingCartItemModel>>(result.Item2.Items))
                {
                    if (item.AttributeInfo != null)
                    {
                        item.HasAttributes = false;
                        // AttributeInfo holds one attribute per segment separated by "<br />". For
                        // example, "Color: Red<br />Size: M" yields two entries, AttributesHeight
                        // 70 and HeightRequest 345 + 70 + 20 = 435.
                        var items = item.AttributeInfo.Split(new string[] { "<br />" }, StringSplitOptions.None).ToList();
                        // An empty AttributeInfo splits into a single empty string, so the first
                        // entry is checked and such an item keeps HasAttributes false.
                        if (items.Count > 0 && !string.IsNullOrEmpty(items[0]))
                        {
                            item.Attributes = new ObservableRangeCollection<SelectListItem>();
                            foreach (var it in items)
                            {
                                item.Attributes.Add(new SelectListItem
                                {
                                    Text = it
                                });
                            }
                            item.AttributesHeight = item.Attributes.Count * 35;
                            item.HasAttributes = true;
                        }
                        // HeightRequest is computed only for items whose AttributeInfo is not
                        // null. The extra 20 is added only when attribute rows exist.
                        item.HeightRequest = 345 + (item.AttributesHeight == 0 ? 0 : (item.AttributesHeight + 20));
                    }
                    item.HasDiscount = !string.IsNullOrWhiteSpace(item.Discount);
                    // A pre-discount price arrives as the OldPrice custom property and is shown as
                    // OldSubTotal.
                    if (item.CustomProperties.ContainsKey("OldPrice"))
                    {
                        item.OldSubTotal = item.CustomProperties["OldPrice"].ToString();
                    }
                    // A zero subtotal is matched in both decimal-separator forms and shown as
                    // "Gratuit". Any other text, including other zero formats, passes through
                    // unchanged.
                    item.SubTotal = item.SubTotal switch
                    {
                        "0.00 lei" => "Gratuit",
                        "0,00 lei" => "Gratuit",
                        _ => item.SubTotal
                    };
                    // The gift flag depends on the relabelled text above, so this must stay after
                    // the switch. A free item that is visible individually is not treated as a
                    // gift.
                    item.IsGiftProduct = item.SubTotal == "Gratuit" && !item.VisibleIndividually;
                    shoppingCartItems.Add(item);
                }
                // Assigning a new collection raises a single property change for the whole list
                // instead of one notification per added item.
                WishlistItems = new ObservableRangeCollection<ShoppingCartItemModel>(shoppingCartItems);
                foreach (var it in WishlistItems)
                {
                    if (it.HasAttributes)
                    {
                        // Runs after publishing, at 16 per attribute line: two attributes give 32.
                        // This is separate from the 35-per-line AttributesHeight used for
                        // HeightRequest.
                        it.AttributesCollectionHeight = 16 * it.Attributes.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                // Messages from CustomException are shown to the user as-is; any other exception
                // shows the generic error text.
                if (ex is CustomException ourEx)
                {
                    ToastNotificationService.ShortAlert(ourEx.Message);
                }
                else
                {
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                }
            }
            finally
            {
                // Runs on every exit, including the early return for an empty wishlist, so the
                // pull-to-refresh indicator is always stopped.
                IsRefreshing = false;
            }
        }

        #endregion
    }
}
