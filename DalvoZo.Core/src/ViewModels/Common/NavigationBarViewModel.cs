/*
 * Drives the bottom navigation bar: it draws the bar's notched background, tracks which tab is
 * highlighted, and handles taps on the home, search, cart, wishlist and account buttons. The
 * Pressed handlers use MainPagesContainerPage as the shared source for the current tab and the
 * visible-bar flag. They use IsBusy to drop taps while one is being handled. The constructor
 * subscribes to MainPagesContainerPage.PageChanged, so each page change reloads cart and wishlist
 * data through the view models bound to the container's third and fourth detail children.
 * SelectPage keeps the four highlight flags in step, leaving at most one set.
 */
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Account;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.ViewModels.Account;
using DalvoZo.Core.ViewModels.Cart;
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Cart;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Home;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DalvoZo.Core.ViewModels.Common
{
    public sealed class NavigationBarViewModel : BaseViewModel
    {
        #region Fields

        private bool isSelectedHomePage;
        private bool isSelectedSearchProductsPage;
        private bool isSelectedWishlistPage;
        private bool isSelectedAccountPage;

        private string shoppingCartItemsCount;
        private string wishlistItemsCount;

        #endregion

        #region Constructor

        public NavigationBarViewModel() : base(true)
        {
            // Subscribes to the static PageChanged event so PageChangedAsync refreshes cart and
            // wishlist data whenever the container raises it.
            MainPagesContainerPage.PageChanged += PageChangedAsync;

            // Path data needs '.' as the decimal point; formatting with a culture that uses ','
            // would produce numbers like 12,5 and break the path syntax.
            NumberFormatInfo pathNumberFormat = new NumberFormatInfo { NumberDecimalSeparator = "." };

            // Leaves a 110-unit span centred in the screen width for the notch; e.g. a width of
            // 390 gives halfWidth (390 - 110) / 2 = 140.
            double halfWidth = (Device.Info.ScaledScreenSize.Width - 110) / 2;

            // With halfWidth 140 the path starts at the bottom-left, rises to the top edge and
            // runs to x=140. It arcs down through (160,15), curves under the centre to (230,15)
            // and arcs back up to (250,0). It then continues to x=390 and closes along the bottom,
            // giving a bar with a rounded notch cut into its top centre.
            BackgroundGeometry = (Geometry)new PathGeometryConverter().ConvertFromInvariantString(string.Format(@"M 0 100 V 0 H {0} A 21 21 0 0 1 {1} 15 A 36 36 0 0 0 {2} 15 A 21 21 0 0 1 {3} 0 H {4} V 100 Z",
                halfWidth.ToString(pathNumberFormat),
                (halfWidth + 20).ToString(pathNumberFormat),
                (halfWidth + 90).ToString(pathNumberFormat),
                (halfWidth + 110).ToString(pathNumberFormat),
                (halfWidth * 2 + 110).ToString(pathNumberFormat)));

            // Restores the highlight for the tab that is already current; ShoppingCart has no
            // highlight flag, so on that tab none is set.
            switch (MainPagesContainerPage.CurrentNavigationBarPage)
            {
                case NavigationBarPage.Home:
                    IsSelectedHomePage = true;
                    break;

                case NavigationBarPage.SearchProducts:
                    IsSelectedSearchProductsPage = true;
                    break;

                case NavigationBarPage.Account:
                    IsSelectedAccountPage = true;
                    break;

                case NavigationBarPage.Wishlist:
                    IsSelectedWishlistPage = true;
                    break;
            }
        }

        #endregion

        #region Properties

        public Geometry BackgroundGeometry { get; set; }

        public bool IsSelectedHomePage
        {
            get => isSelectedHomePage;
            set
            {
                isSelectedHomePage = value;
                OnPropertyChanged();
            }
        }
        public bool IsSelectedSearchProductsPage
        {
            get => isSelectedSearchProductsPage;
            set
            {
                isSelectedSearchProductsPage = value;
                OnPropertyChanged();
            }
        }
        public bool IsSelectedWishlistPage
        {
            get => isSelectedWishlistPage;
            set
            {
                isSelectedWishlistPage = value;
                OnPropertyChanged();
            }
        }
        public bool IsSelectedAccountPage
        {
            get => isSelectedAccountPage;
            set
            {
                isSelectedAccountPage = value;
                OnPropertyChanged();
            }
        }

        public string ShoppingCartItemsCount
        {
            get => shoppingCartItemsCount;
            set
            {
                shoppingCartItemsCount = value;
                OnPropertyChanged();
            }
        }
        public string WishlistItemsCount
        {
            get => wishlistItemsCount;
            set
            {
                wishlistItemsCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each read of these properties builds a new command object; BackgroundCommand does
        /// nothing and completes at once.
        /// </summary>
        public IAsyncCommand BackgroundCommand => new AsyncCommand(() => { return Task.CompletedTask; });
        public IAsyncCommand HomeCommand => new AsyncCommand(HomePressedAsync);
        public IAsyncCommand SearchProductsCommand => new AsyncCommand(SearchProductsPressedAsync);
        public IAsyncCommand ShoppingCartCommand => new AsyncCommand(ShoppingCartPressedAsync);
        public IAsyncCommand WishlistCommand => new AsyncCommand(WishlistPressedAsync);
        public IAsyncCommand AccountCommand => new AsyncCommand(AccountPressedAsync);

        #endregion

        #region Methods

        /// <summary>
        /// Declared async void because it is an event handler, so no exception can reach a caller;
        /// all are caught here and shown as toasts. A CustomException's own message is shown as a
        /// long toast; anything else becomes a short generic message.
        /// </summary>
        private async void PageChangedAsync(object sender, EventArgs e)
        {
            try
            {
                // Expects detail children 2 and 3 to be NavigationPages whose root pages are bound
                // to the cart and wishlist view models; any other layout fails the cast and ends
                // in the catch.
                ShoppingCartPageViewModel shoppingCartPageViewModel = (ShoppingCartPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[2]).RootPage.BindingContext;
                WishlistPageViewModel wishlistPageViewModel = (WishlistPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[3]).RootPage.BindingContext;
                // Gifts, cart items and wishlist items load concurrently; the carousel step below
                // waits for all three because it depends on the loaded cart item count.
                await Task.WhenAll(new List<Task>
                {
                    shoppingCartPageViewModel.FetchAvailableGiftsAsync(),
                    shoppingCartPageViewModel.FetchShoppingCartItemsAsync(),
                    wishlistPageViewModel.FetchWishlistItemsAsync()
                });

                // Carousels are fetched only for a non-empty cart, and the first one returned
                // becomes the shown model, or null when none comes back. An empty cart clears the
                // shown model.
                if (shoppingCartPageViewModel.ShoppingCartItems.Count > 0)
                {
                    shoppingCartPageViewModel.CarouselCartJCarousels = new ObservableRangeCollection<JCarouselModel>(
                        await shoppingCartPageViewModel.FetchWidgetZoneJCarouselsAsync(PublicWidgetZones.CarouselCart));

                    shoppingCartPageViewModel.CarouselCartJCarouselModel =
                        shoppingCartPageViewModel.CarouselCartJCarousels != null && shoppingCartPageViewModel.CarouselCartJCarousels.Count > 0 ?
                        shoppingCartPageViewModel.CarouselCartJCarousels[0] : null;
                }
                else
                {
                    shoppingCartPageViewModel.CarouselCartJCarouselModel = null;
                }

                // Clears the busy state of both page view models once the refresh has finished.
                shoppingCartPageViewModel.IsBusy = false;
                wishlistPageViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                if (ex is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                }
                else
                {
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                }
            }
        }

        /// <summary>
        /// Tapping Home while Home is already shown at the root of its stack also scrolls the home
        /// page back to the top.
        /// </summary>
        private Task HomePressedAsync()
        {
            if (IsBusy || !MainPagesContainerPage.IsVisibleNavigationBar)
            {
                return Task.CompletedTask;
            }

            IsBusy = true;

            HomePage homePage = (HomePage)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[0]).RootPage;

            if (MainPagesContainerPage.CurrentNavigationBarPage == NavigationBarPage.Home &&
                MainPagesContainerPage.ContainerPage.Detail.Children[0].Navigation.NavigationStack.Count == 1)
            {
                // The threshold differs by platform: on Android the page counts as scrolled once
                // ScrollY exceeds the status bar height, and on iOS once it exceeds its negative.
                // Both platforms scroll to -StatusBarHeight.
                if (Device.RuntimePlatform == Device.Android && homePage.HomePageScrollView.ScrollY > App.StatusBarHeight ||
                    Device.RuntimePlatform == Device.iOS && homePage.HomePageScrollView.ScrollY > -App.StatusBarHeight)
                {
                    // The scroll is started but not awaited, so the tab switch below runs right
                    // away.
                    homePage.HomePageScrollView.ScrollToAsync(0, -App.StatusBarHeight, true);
                    homePage.IsScrollToTopEnabled = false;
                }
            }

            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.Home;
            SelectPage(homePageSelected: true);

            IsBusy = false;

            return Task.CompletedTask;
        }
        private Task SearchProductsPressedAsync()
        {
            if (IsBusy || !MainPagesContainerPage.IsVisibleNavigationBar)
            {
                return Task.CompletedTask;
            }

            IsBusy = true;

            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;
            SelectPage(searchProductsPageSelected: true);

            IsBusy = false;

            return Task.CompletedTask;
        }

        private Task ShoppingCartPressedAsync()
        {
            if (IsBusy || !MainPagesContainerPage.IsVisibleNavigationBar)
            {
                return Task.CompletedTask;
            }

            IsBusy = true;

            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.ShoppingCart;
            // Called with no arguments, SelectPage clears all four highlights, since the cart has
            // no flag of its own.
            SelectPage();

            IsBusy = false;

            return Task.CompletedTask;
        }

        private Task WishlistPressedAsync()
        {
            if (IsBusy || !MainPagesContainerPage.IsVisibleNavigationBar)
            {
                return Task.CompletedTask;
            }

            IsBusy = true;

            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.Wishlist;
            SelectPage(wishlistPageSelected: true);

            IsBusy = false;

            return Task.CompletedTask;
        }

        private async Task AccountPressedAsync()
        {
            if (IsBusy || !MainPagesContainerPage.IsVisibleNavigationBar)
            {
                return;
            }

            IsBusy = true;

            try
            {
                //If not logged in, redirect user to login
                (string email, string secretKey, string externalAccessToken) = await (
                    Task.Run(() => SecureStorage.GetAsync(Defaults.EmailKey)),
                    Task.Run(() => SecureStorage.GetAsync(Defaults.SecretKey)),
                    Task.Run(() => SecureStorage.GetAsync(Defaults.ExternalAccessTokenKey)));

                // A user counts as logged in when the email is non-blank and either the secret key
                // or the external access token is non-blank; e.g. an email plus a token with no
                // secret key still opens Account. Otherwise the login page is pushed and the
                // current tab is left unchanged.
                if (!String.IsNullOrWhiteSpace(email) && (!String.IsNullOrWhiteSpace(secretKey) || !String.IsNullOrWhiteSpace(externalAccessToken)))
                {
                    MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.Account;
                    SelectPage(accountPageSelected: true);
                }
                else
                {
                    await MainPagesContainerPage.PushAsync(new LoginPage());
                }
            }
            finally
            {
                // Runs even if reading secure storage or pushing the login page throws, so later
                // taps are not blocked.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Assigns all four flags on every call, so the one passed true is highlighted and the rest
        /// are cleared; with no arguments none is highlighted.
        /// </summary>
        public void SelectPage(bool homePageSelected = false,
            bool searchProductsPageSelected = false,
            bool wishlistPageSelected = false,
            bool accountPageSelected = false)
        {
            IsSelectedHomePage = homePageSelected;
            IsSelectedSearchProductsPage = searchProductsPageSelected;
            IsSelectedWishlistPage = wishlistPageSelected;
            IsSelectedAccountPage = accountPageSelected;
        }

        #endregion
    }
}
