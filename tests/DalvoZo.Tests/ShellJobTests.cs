/*
 * Exercises app-wide behaviour through the shared Shop fixture: links, and push notifications that
 * start a closed app, the maintenance, countdown and server-error pages, session expiry, tab
 * badges with back navigation, and the side menu's language switch. Tests flip store flags such as
 * StoreClosed and ServerError and restore them, usually in finally blocks, since all tests in the
 * collection share one store. Close finishes the current activity so the next link or notification
 * starts the app again, and WaitOutLoading polls past the loading page before the screen is
 * checked.
 */
extern alias server;
using DalvoZo.Core;
using Xamarin.Essentials;
using Xunit;

namespace DalvoZo.Tests;

[Collection("shop")]
public class ShellJobTests
{
    private readonly Shop shop;

    public ShellJobTests(Shop shop) => this.shop = shop;

    /// <summary>
    /// Joins the toast lines printed from a given line index on, so a test can note the line count
    /// before an action and see only the toasts that action caused.
    /// </summary>
    private string Toasts(int from) => string.Join("\n", shop.Phone.Lines.Skip(from).Where(l => l.StartsWith("[toast]")));

    /// <summary>Closes the app (its last activity finishes), as a user swiping it away.</summary>
    private void Close()
    {
        // Posted to the main thread because finishing an activity is UI work; the null check skips
        // the call when no activity is current, and the short wait lets the close happen.
        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Android.Runtime.PhoneOS.CurrentActivity?.Finish());
        shop.Phone.Run("wait 0.2");
    }

    private string WaitOutLoading(string screen)
    {
        // At most 40 waits of 0.5 s, about 20 seconds; the last screen is returned even if still
        // loading, leaving the caller's assertion to fail.
        for (var i = 0; i < 40 && screen.Contains("LoadingPage"); i++)
            screen = shop.Phone.Run("wait 0.5");
        return screen;
    }

    [Fact]
    public void ShopLinksOpenTheProductTheBrandAndConnect()
    {
        shop.RestartToHome();
        var product = shop.Store.Products.First(p => p.Id == 1);
        var brand = shop.Store.Manufacturers.First();

        var screen = shop.Do($"link https://shop.example/{product.SeName}");
        Assert.Contains("ProductDetailsPage", screen);
        Assert.Contains(product.Name, screen);

        shop.Do("back");
        screen = shop.Do($"link https://shop.example/{brand.SeName}");
        Assert.Contains("ProductsPage", screen);
        Assert.Contains(brand.Name, screen);
        // The brand's listing must include that brand's first product in the store.
        Assert.Contains(shop.Store.Products.First(p => p.ManufacturerId == brand.Id).Name, screen);
        Assert.Contains("SearchProductsPage", shop.Do("back")); // the Search tab holds it

        screen = shop.Do("link https://shop.example/telderio-connect");
        Assert.Contains("ConnectPage", screen);
        // The page loads its web view with the onlyContent query.
        Assert.Contains("telderio-connect?onlyContent", screen);
        Assert.Matches(@"\[web\] \S+/telderio-connect\?onlyContent \|", screen); // ConnectWebViewRenderer's load
        // Navigating the web view to a URL with a subId opens the billing address page.
        Assert.Contains("ConnectBillingAddressPage", shop.Do($"navigate {shop.Phone.Find("WebView")} {shop.Store.BaseUrl}/telderio-connect?subId=5"));
    }

    [Fact]
    public void LinkThatStartsTheAppOpensItsCategoryOnceLoaded()
    {
        shop.RestartToHome();
        // The first top-level category that has products, so its listing has something to check.
        var category = shop.Store.Categories.First(c => c.ParentId == 0 && shop.Store.InCategory(c.Id).Any());
        // Closed first so the link has to start the app.
        Close();

        var screen = WaitOutLoading(shop.Do($"link https://shop.example/{category.SeName}"));

        Assert.Contains("ProductsPage", screen);
        Assert.Contains(category.Name, screen);
        // A start from a link goes straight to the category and skips the stories page.
        Assert.DoesNotContain("StoriesPage", screen);
        Assert.Contains("SearchProductsPage", shop.Do("back"));
        // The closed store makes this tap show the maintenance page; reopening right after means
        // its retry succeeds and starts the app over.
        shop.Store.StoreClosed = true; shop.Do("tap Label: Coș"); shop.Store.StoreClosed = false;
        Assert.Contains("HomePage", WaitOutLoading(shop.Tap("Reîncearcă"))); // a start over opens the link no more
    }

    [Fact]
    public void TappingAPushNotificationOpensItsProduct()
    {
        shop.RestartToHome();
        var product = shop.Store.Products.First(p => p.Id == 2);
        Close();

        shop.Do($"push title=Ofertă body=Preț nou action=GoToEntity entity_type=Product entity_id={product.Id} entity_name=x");
        // The push is shown as a notification line with its title and body before anything is
        // tapped.
        Assert.Contains(shop.Phone.Lines, l => l == "[notification] Ofertă | Preț nou");
        // Tapping the notification starts the app and opens the entity it names.
        var screen = WaitOutLoading(shop.Do("notification"));

        Assert.Contains("ProductDetailsPage", screen);
        Assert.Contains(product.Name, screen);
        shop.Do("push title=Ofertă body=Preț nou action=GoToEntity entity_type=Product entity_id=1 entity_name=x"); // the app is open
        Assert.Contains(shop.Store.Products.First(p => p.Id == 1).Name, WaitOutLoading(shop.Do("notification")));
        shop.Store.StoreClosed = true; shop.Do("tap Label: Coș"); shop.Store.StoreClosed = false;
        Assert.Contains("HomePage", WaitOutLoading(shop.Tap("Reîncearcă"))); // a start over opens neither product again
    }

    [Fact]
    public void ClosedStoreShowsMaintenanceUntilItOpensAgain()
    {
        shop.RestartToHome();
        shop.Store.StoreClosed = true;
        string screen;
        try
        {
            screen = shop.Do("tap Label: Produse");
            Assert.Contains("ServerMaintenancePage", screen);
            Assert.Contains("Magazin în mentenanță", screen);
        }
        finally
        {
            shop.Store.StoreClosed = false;
        }

        screen = WaitOutLoading(shop.Tap("Reîncearcă"));
        Assert.Contains("BottomTabbedContentPage", screen);
    }

    [Fact]
    public void BlackFridayCountsDownThenTheAppStartsAgain()
    {
        shop.Store.StoreClosed = true;
        // Expires four seconds out, so the five-second wait below passes it.
        shop.Store.BlackFridayCounterExpireDate = DateTime.UtcNow.AddSeconds(4);
        try
        {
            var screen = shop.Restart();
            Assert.Contains("BlackFridayCountdownPage", screen);
            Assert.Contains("Au mai rămas", screen);
            // Reopened before the countdown ends, so the start that follows it reaches the tabs
            // instead of the maintenance page.
            shop.Store.StoreClosed = false;
            screen = WaitOutLoading(shop.Do("wait 5"));
            Assert.Contains("BottomTabbedContentPage", screen);
        }
        finally
        {
            shop.Store.StoreClosed = false;
            shop.Store.BlackFridayCounterExpireDate = null;
        }
    }

    [Fact]
    public void ServerFaultShowsTheErrorPageAndTryAgainStartsOver()
    {
        shop.RestartToHome();
        shop.Store.ServerError = true; // the seed's server_error: every API call answers 500
        string screen;
        try
        {
            // Only this tap runs with the fault on; the flag is cleared before asserting so the
            // retry below succeeds.
            screen = shop.Do("tap Label: Produse");
        }
        finally
        {
            shop.Store.ServerError = false;
        }

        Assert.Contains("ServerErrorPage", screen);
        Assert.Contains("Eroare server", screen);
        screen = WaitOutLoading(shop.Tap("Reîncearcă"));
        Assert.Contains("BottomTabbedContentPage", screen);
    }

    [Fact]
    public async Task ExpiredSessionLogsTheCustomerOutToAGuest()
    {
        shop.Home();
        var token = await SecureStorage.GetAsync(Defaults.TokenKey);
        // The stored token must belong to the logged-in customer before the session is ended.
        Assert.Equal("customer@dalvozo.test", shop.Store.CustomerByToken(token)?.Email);
        shop.Do("tap Cont");
        shop.Store.Tokens.Remove(token); // the server ends the session
        var lines = shop.Phone.Lines.Count;

        // The call with the dead token still lands on the orders page, now as a guest.
        Assert.Contains("OrdersPage", shop.Tap("Comenzi"));

        // Afterwards the stored email is empty and the stored token is a guest's.
        Assert.Equal("", await SecureStorage.GetAsync(Defaults.EmailKey));
        Assert.True(shop.Store.CustomerByToken(await SecureStorage.GetAsync(Defaults.TokenKey))?.IsGuest);
        // No toast was printed since the count was taken, so the switch to a guest is silent.
        Assert.Equal("", Toasts(lines));
        Assert.Contains("Bun venit!", shop.Do("back"));
        Assert.Contains("LoginPage", shop.Do("tap Cont"));
    }

    [Fact]
    public async Task TabsShowBadgesAndBackWalksHome()
    {
        shop.Home(false);
        var customer = shop.Store.CustomerByToken(await SecureStorage.GetAsync(Defaults.TokenKey));
        // A product without attributes and with more than 120 in stock, so the cart line below is
        // valid as is.
        var product = shop.Store.Products.First(p => p.Attributes.Count == 0 && p.Stock > 120);
        customer.Cart.Add(new server::StoreServer.CartItem { Id = shop.Store.NewId(), ProductId = product.Id, Quantity = 120 });
        customer.Wishlist.Add(new server::StoreServer.CartItem { Id = shop.Store.NewId(), ProductId = product.Id, Quantity = 2 });
        try
        {
            var screen = shop.RestartToHome();
            // 120 units show as "99+", the wishlist as 2; the bracketed indices are the tab
            // labels' positions on the screen.
            Assert.Contains("[61] Label: Coș\n    Label: 99+\n    [62] Label: Favorite\n    Label: 2", screen);

            screen = shop.Do("tap Label: Coș");
            Assert.Contains("ShoppingCartPage", screen);
            Assert.Contains(product.Name, screen);
            shop.Do("tap Label: Produse");
            var category = shop.Store.Categories.First(c => c.ParentId == 0 && shop.Store.InCategory(c.Id).Any());
            Assert.Contains("ProductsPage", shop.Tap(category.Name));
            Assert.Contains("SearchProductsPage", shop.Do("tap Label: Produse")); // the same tab again: back to its root
            Assert.Contains("HomePage", shop.Do("back"));
            var lines = shop.Phone.Lines.Count;
            // A back press at home shows the close prompt toast instead of leaving.
            Assert.Contains("HomePage", shop.Do("back"));
            Assert.Contains("[toast] Apăsați încă o dată pentru a închide", Toasts(lines));
        }
        finally
        {
            // Emptied even on failure so other tests start with no badges.
            customer.Cart.Clear();
            customer.Wishlist.Clear();
        }
    }

    [Fact]
    public async Task SideMenuSwitchesLanguageAndOpensItsPages()
    {
        shop.RestartToHome();
        var customer = shop.Store.CustomerByToken(await SecureStorage.GetAsync(Defaults.TokenKey));

        shop.Do("tap \\uF0C9");
        Assert.Contains("BottomTabbedContentPage", shop.Tap("Label: EN"));
        // Switching to EN updates the customer's language on the server and the stored culture.
        Assert.Equal(2, customer.LanguageId);
        Assert.Equal("en-US", await SecureStorage.GetAsync(Defaults.CurrentLanguageCultureNameKey));
        Assert.Contains("Label: All products", shop.Do("tap \\uF0C9"));
        // Read from the flyout's view model, since the highlight is not visible in the screen
        // text.
        Assert.False(((DalvoZo.Core.ViewModels.SideMenu.SideMenuPageViewModel)DalvoZo.Core.Views.Common.MainPagesContainerPage.FlyoutPage.Flyout.BindingContext).IsSelectedRomanianLanguage); // EN is highlighted
        shop.Tap("Label: RO");
        Assert.Equal(1, customer.LanguageId);
        Assert.Equal("ro-RO", await SecureStorage.GetAsync(Defaults.CurrentLanguageCultureNameKey));

        shop.Do("tap \\uF0C9");
        var category = shop.Store.Categories.First(c => c.ParentId == 0 && shop.Store.InCategory(c.Id).Any());
        Assert.Contains(category.Name, shop.Tap("Label: Categorii"));
        var screen = shop.Tap(category.Name);
        Assert.Contains("ProductsPage", screen);
        Assert.Contains(shop.Store.InCategory(category.Id).First().Name, screen);
        shop.Do("back");

        shop.Do("tap \\uF0C9");
        shop.Tap("Label: Meniu");
        screen = shop.Tap("Label: Termeni și condiții");
        Assert.Contains("TopicPage", screen);
        // The terms topic, id 3, opens its page by SeName with the onlyContent query.
        Assert.Contains($"{shop.Store.Topics.First(t => t.Id == 3).SeName}?onlyContent", screen);
        Assert.Contains($"[web] {shop.Store.BaseUrl}/{shop.Store.Topics.First(t => t.Id == 3).SeName}?onlyContent | 200 | ", screen); // CustomWebViewRenderer's load
    }
}
