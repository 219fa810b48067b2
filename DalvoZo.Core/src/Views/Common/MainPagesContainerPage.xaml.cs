/*
 * Hosts a bottom-tabbed container of five tab pages inside a popover flyout, and gives the rest of
 * the app static helpers for navigating inside whichever tab is selected. The constructor stores
 * the flyout and detail pages in static properties and then selects Home. Selecting a tab points
 * MainNavigation at that tab's own navigation stack. PushAsync, PopAsync and PopToRootAsync act on
 * that stack, then slide the bottom bar in or out depending on whether the new top page's type is
 * in Defaults.VisibleNavigationBarPages. Back-button handling and status bar theming while the
 * flyout is open also live here.
 */
using DalvoZo.Core.Controls;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels.Common;
using DalvoZo.Core.ViewModels.Products;
using DalvoZo.Core.Views.Home;
using DalvoZo.Core.Views.Products;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class MainPagesContainerPage : FlyoutPage
    {
        #region Public Static Vairables

        /// <summary>
        /// Set in the constructor; SetCurrentNavigationBarPage reads it without a null check, so
        /// tab selection must not happen before a page instance is built.
        /// </summary>
        public static BottomTabbedContentPage ContainerPage { get; private set; }
        public static FlyoutPage FlyoutPage { get; private set; }
        /// <summary>
        /// Navigation of the currently selected tab, reassigned on every tab switch, so pushes and
        /// pops stay inside that tab's own stack.
        /// </summary>
        public static INavigation MainNavigation { get; private set; }

        #endregion Public Static Vairables

        #region Private Static Variables

        /// <summary>
        /// Theme saved when the flyout opens; it is restored on close only if HomePage is on top of
        /// the current stack.
        /// </summary>
        private static StatusBarStyle OldStatusBarTheme { get; set; }

        private static NavigationBarPage currentNavigationBarPage;

        #endregion Private Static Variables

        #region Events

        /// <summary>
        /// Raised with null sender and null args by the constructor and by
        /// TriggerShoppingCartItemsModified.
        /// </summary>
        public static event EventHandler PageChanged;

        #endregion Events

        #region Private Variables

        private readonly ICloseApplicationService closeApplicationService;
        private readonly IStatusBarService statusBarService;
        private readonly IToastNotificationService toastNotificationService;

        /// <summary>
        /// Milliseconds from DateTime ticks; it starts at 0, so the first final back press always
        /// shows the toast rather than closing.
        /// </summary>
        private long lastBackButtonPressTime;

        #endregion Private Variables

        #region Constructor

        public MainPagesContainerPage()
        {
            InitializeComponent();

            closeApplicationService = DependencyService.Resolve<ICloseApplicationService>();
            statusBarService = DependencyService.Resolve<IStatusBarService>();
            toastNotificationService = DependencyService.Resolve<IToastNotificationService>();

            FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
            FlyoutPage = Page;
            // Swipe gestures are turned off on the flyout.
            FlyoutPage.IsGestureEnabled = false;

            // Must be assigned before the next call, which reads ContainerPage.
            ContainerPage = DetailPage;

            SetCurrentNavigationBarPage(NavigationBarPage.Home);
            PageChanged?.Invoke(null, null);
        }

        #endregion Constructor

        #region Public Static Methodss

        /// <summary>
        /// Lets code outside this page raise PageChanged, the same event the constructor fires.
        /// </summary>
        public static void TriggerShoppingCartItemsModified()
        {
            PageChanged?.Invoke(null, null);
        }

        #endregion Public Static Methods

        #region Public Static Properties

        public static NavigationBarPage CurrentNavigationBarPage
        {
            get => currentNavigationBarPage;
            set
            {
                // Re-selecting the tab that is already current pops that tab back to its root
                // page; the pop is not awaited.
                if (currentNavigationBarPage == value)
                {
                    MainNavigation.PopToRootAsync();
                }

                currentNavigationBarPage = value;

                // this needs to stay here to fix the screen white flashing
                // when going to Home from a page other than Home
                if (currentNavigationBarPage == NavigationBarPage.Home)
                {
                    DependencyService.Resolve<IStatusBarService>().SetStatusBarTheme(StatusBarStyle.DarkContent);
                }

                // Switches the tab, rebinds MainNavigation and recomputes bar visibility from the
                // new tab's top page.
                SetCurrentNavigationBarPage(value);
            }
        }

        /// <summary>
        /// Mirrors the last value passed to SetNavigationBarVisibility.
        /// </summary>
        public static bool IsVisibleNavigationBar { get; set; } = true;

        #endregion Public Static Properties

        #region Overriden Methods

        /// <summary>
        /// Tries each step in order and stops at the first that applies: close the flyout, pop a
        /// page, go to the Home tab, scroll Home to the top, then use the double-press exit. It
        /// always returns true, so the platform never handles the press itself.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // if the side menu is visible, first try to close it
            if (FlyoutPage.IsPresented)
            {
                FlyoutPage.IsPresented = false;
                return true;
            }

            // if the current page is not the root one, pop it from the current navigation stack
            if (MainNavigation.NavigationStack.Count > 1)
            {
                // PopAsync moves the actual pop onto the main thread, so it can be started from
                // this background task.
                Task.Run(async () => await PopAsync());
                return true;
            }

            // if the current navigation bar page is not Home, navigate to Home
            if (CurrentNavigationBarPage != NavigationBarPage.Home)
            {
                CurrentNavigationBarPage = NavigationBarPage.Home;
                return true;
            }

            // if the current page is Home and has scroll down, scroll it up
            var homePage = ((NavigationPage)ContainerPage.Detail.Children[0]).CurrentPage as HomePage;
            if (homePage != null && homePage.HomePageScrollView.ScrollY > 0)
            {
                homePage.HomePageScrollView.ScrollToAsync(0, 0, true);
                return true;
            }

            // finally, if there isn't any other thing we can do,
            // check how many times the back button is pressed
            // if there was less then 3.5 seconds since last press
            // close the application, else show the toast message
            Device.BeginInvokeOnMainThread(() =>
            {
                // Example: a press at 10000 ms shows the toast and records the time; a press at
                // 12000 ms (2000 apart, within 3500) closes the app; a press at 14000 ms instead
                // (4000 apart) shows the toast again and restarts the window.
                long currentTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                if (currentTime - lastBackButtonPressTime > 3500)
                {
                    toastNotificationService.LongAlert("Apăsați încă o dată pentru a închide");
                    lastBackButtonPressTime = currentTime;
                }
                else
                {
                    base.OnBackButtonPressed();
                    closeApplicationService.CloseApplication();
                }
            });

            return true;
        }

        /// <summary>
        /// Only IsPresented changes matter here: opening forces LightContent after saving the
        /// current theme, and closing restores that theme only on HomePage.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != nameof(IsPresented))
            {
                return;
            }

            if (IsPresented)
            {
                OldStatusBarTheme = statusBarService.GetStatusBarTheme();
                if (OldStatusBarTheme != StatusBarStyle.LightContent)
                {
                    statusBarService.SetStatusBarTheme(StatusBarStyle.LightContent);
                }
            }
            else
            {
                if (MainNavigation.NavigationStack.Last() is HomePage)
                {
                    statusBarService.SetStatusBarTheme(OldStatusBarTheme);
                }
            }
        }

        #endregion Overriden Methods

        #region Navigation Methods

        /// <summary>
        /// Does nothing until MainNavigation exists; the bar visibility is chosen from the pushed
        /// page's type.
        /// </summary>
        public static async Task PushAsync(Page page, bool animated = true)
        {
            if (MainNavigation == null)
            {
                return;
            }

            await MainNavigation.PushAsync(page, animated);
            SetNavigationBarVisibility(Defaults.VisibleNavigationBarPages.Contains(page.GetType()));
        }

        /// <summary>
        /// A caller may pass another navigation stack; bar visibility is then computed from that
        /// stack's new top page. A ProductsPage whose view model has IsLandingPage set hides the
        /// bar even when its type is listed as visible.
        /// </summary>
        public static async Task PopAsync(bool animated = true, INavigation navigation = null)
        {
            if (navigation == null)
            {
                navigation = MainNavigation;
            }

            if (navigation == null || navigation.NavigationStack.Count <= 1)
            {
                return;
            }

            // The pop is run on the main thread because this method is also started from Task.Run
            // in the back-button handler.
            await MainThread.InvokeOnMainThreadAsync(async () => await navigation.PopAsync(animated));

            var currentPage = navigation.NavigationStack.Last();
            bool isFilterProductPage = false;
            if (currentPage is ProductsPage)
            {
                isFilterProductPage = ((ProductsPageViewModel)currentPage.BindingContext).IsLandingPage;
            }

            SetNavigationBarVisibility(Defaults.VisibleNavigationBarPages.Contains(currentPage.GetType()) && !isFilterProductPage);
        }

        /// <summary>
        /// A stack count of 1 or less means the root page is already on top, so there is nothing to
        /// do.
        /// </summary>
        public static async Task PopToRootAsync(bool animated = true)
        {
            if (MainNavigation == null || MainNavigation.NavigationStack.Count <= 1)
            {
                return;
            }

            await MainNavigation.PopToRootAsync(animated);
            var currentPage = MainNavigation.NavigationStack.Last();
            SetNavigationBarVisibility(Defaults.VisibleNavigationBarPages.Contains(currentPage.GetType()));
        }

        /// <summary>
        /// Popups leave the bottom bar as it is.
        /// </summary>
        public static async Task PushPopupAsync(PopupPage page, bool animated = true)
        {
            if (MainNavigation == null)
            {
                return;
            }

            await MainNavigation.PushPopupAsync(page, animated);
        }

        public static async Task PopPopupAsync(bool animated = true)
        {
            if (MainNavigation == null)
            {
                return;
            }

            await MainNavigation.PopPopupAsync(animated);
        }

        /// <summary>
        /// Removal is synchronous; the root page is never removed because a one-page stack returns
        /// early.
        /// </summary>
        public static Task RemovePageAsync(Page page)
        {
            if (MainNavigation == null || MainNavigation.NavigationStack.Count <= 1)
            {
                return Task.CompletedTask;
            }

            MainNavigation.RemovePage(page);
            return Task.CompletedTask;
        }

        #endregion Navigation Methods

        /// <summary>
        /// Tab order in Detail.Children is Home 0, SearchProducts 1, ShoppingCart 2, Wishlist 3,
        /// Account 4. ShoppingCart passes all four flags as false to SelectPage. A value not listed
        /// leaves the current tab in place but still rebinds MainNavigation below.
        /// </summary>
        private static void SetCurrentNavigationBarPage(NavigationBarPage page)
        {
            var barVM = (NavigationBarViewModel)ContainerPage.NavigationBar.BindingContext;
            switch (page)
            {
                case NavigationBarPage.Home:
                    ContainerPage.Detail.CurrentPage = ContainerPage.Detail.Children[0];
                    barVM.SelectPage(true, false, false, false);
                    break;

                case NavigationBarPage.SearchProducts:
                    ContainerPage.Detail.CurrentPage = ContainerPage.Detail.Children[1];
                    barVM.SelectPage(false, true, false, false);
                    break;

                case NavigationBarPage.ShoppingCart:
                    ContainerPage.Detail.CurrentPage = ContainerPage.Detail.Children[2];
                    barVM.SelectPage(false, false, false, false);
                    break;

                case NavigationBarPage.Wishlist:
                    ContainerPage.Detail.CurrentPage = ContainerPage.Detail.Children[3];
                    barVM.SelectPage(false, false, true, false);
                    break;

                case NavigationBarPage.Account:
                    ContainerPage.Detail.CurrentPage = ContainerPage.Detail.Children[4];
                    barVM.SelectPage(false, false, false, true);
                    break;
            }

            // From here on, every navigation helper acts on the stack of the tab that was just
            // selected.
            MainNavigation = ContainerPage.Detail.CurrentPage.Navigation;

            var currentPage = MainNavigation.NavigationStack.Last();
            bool isFilterProductPage = false;

            if (currentPage is ProductsPage)
            {
                isFilterProductPage = ((ProductsPageViewModel)currentPage.BindingContext).IsLandingPage;
            }

            SetNavigationBarVisibility(Defaults.VisibleNavigationBarPages.Contains(currentPage.GetType()) && !isFilterProductPage);
        }
        public static void SetNavigationBarVisibility(bool isVisible)
        {
            if (ContainerPage == null)
            {
                return;
            }

            IsVisibleNavigationBar = isVisible;
            if (isVisible)
            {
                ContainerPage.NavigationBar.TranslateTo(0, 0, 250, Easing.CubicOut);
            }
            else
            {
                // Slides the bar down by its own height plus App.BottomBarHeight; before layout
                // gives a height above 1, 91 is used. Example: height 60 and BottomBarHeight 20
                // give a 80-unit offset.
                ContainerPage.NavigationBar.TranslateTo(0, (ContainerPage.NavigationBar.Height > 1 ? ContainerPage.NavigationBar.Height : 91) + App.BottomBarHeight, 250, Easing.CubicIn);
            }
        }
    }
}
