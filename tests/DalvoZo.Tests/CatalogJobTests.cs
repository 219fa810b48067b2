/*
 * Drives the shop app's catalog screens through the shared Shop fixture: each test taps, types and
 * waits on the rendered screen text, then checks both that text and the server-side state the app
 * changed, such as the cart, wishlist, newsletter flag, reviews, votes and back-in-stock list. The
 * tests run against one Shop and one Store shared by the xUnit "shop" collection, so any test that
 * adds or edits server data undoes it at the end, often in a finally block. Home clears the
 * customer's cart and wishlist before starting, so most tests begin from the same state. Open and
 * the search loops poll with short waits because pages and suggestions arrive after the action
 * that triggers them.
 */
extern alias server;
using System.Text.RegularExpressions;
using DalvoZo.Core;
using Xunit;
using Customer = server::StoreServer.Customer;

namespace DalvoZo.Tests;

/// <summary>Home, search, listings, filters, brands and the product page, driven as a user does.</summary>
[Collection("shop")]
public class CatalogJobTests
{
    /// <summary>
    /// Email of the seeded customer that logged-in tests act as; Ana looks it up by this value.
    /// </summary>
    private const string Email = "customer@dalvozo.test";
    private readonly Shop shop;

    public CatalogJobTests(Shop shop) => this.shop = shop;

    /// <summary>
    /// Re-evaluated on every read; tests edit its Cart, Wishlist, Newsletter and BackInStock
    /// directly to set up or undo state.
    /// </summary>
    private Customer Ana => shop.Store.ByEmail(Email);

    /// <summary>Starts the app at home with an empty cart and wishlist.</summary>
    private string Home(bool loggedIn = true)
    {
        // Cleared on the server before the app starts, so badges and cart assertions never see
        // items left by an earlier test.
        Ana.Cart.Clear();
        Ana.Wishlist.Clear();
        return shop.Home(loggedIn);
    }

    /// <summary>Opens a product's page from the home page's tiles.</summary>
    private string Open(string product)
    {
        var screen = shop.Tap(product);
        // Up to four extra rounds: waits at i = 0, 1 and 3, and a second tap at i = 2 in case the
        // first one was lost; if the page never shows, the Assert below fails.
        for (int i = 0; i < 4 && !screen.Contains("ProductDetailsPage"); i++)
            screen = i == 2 ? shop.Tap(product) : shop.Do("wait 0.5"); // the page may come after the home page settles
        Assert.Contains("ProductDetailsPage", screen);
        return screen;
    }

    /// <summary>
    /// The string form of whatever Phone.Find returns is spliced into command text as the target of
    /// type, write and pick.
    /// </summary>
    private string Field(string placeholder) => shop.Phone.Find(placeholder).ToString();

    [Fact]
    public void HomeShowsTheShopsSectionsAndItsShortcutsOpenThem()
    {
        var screen = Home(false);

        // Checked as a guest: the banner slide, each home section and a category and a brand
        // shortcut must all be present.
        foreach (var text in new[] { "slide-masini-de-tuns-mobile", "Recomandate", "Noutăți", "Oferta zilei", "Ce spun clienții noștri", "Branduri", "Mașini de tuns", "Vela Pro" })
            Assert.Contains(text, screen);

        screen = shop.Tap("Label: Mașini de tuns");
        Assert.Contains("ProductsPage", screen);
        // The category's own listing also names its subcategories that hold products.
        Assert.Contains("Mașini de tuns fără fir", screen); // its subcategories with products
        Assert.Contains("Mașină de tuns Nordic Blade Classic cu fir", screen);

        shop.RestartToHome();
        screen = shop.Tap("Reduceri de preț", "Oferta zilei");
        Assert.Contains("Label: Reduceri de preț", screen);
        Assert.Contains("Pelerină Brio Barber impermeabilă", screen);
        // The discount listing shows the cape but not the trimmer, so it is a filtered list and
        // not the whole catalog.
        Assert.DoesNotContain("Trimmer Vela Pro T-Edge", screen);
    }

    [Fact]
    public void NewsletterRefusesABadAddressAndSubscribesTheCustomer()
    {
        Home(false);
        // Forced off so the True check at the end proves the subscribe tap set it.
        Ana.Newsletter = false;

        // First an input that is not an address: the validation toast appears and the flag stays
        // off.
        var screen = shop.Do($"type {Field("Entry \"E-mail\"")} nu-e-email");
        screen = shop.Tap("Abonează-te", "Entry \"E-mail\"");
        Assert.Contains("[toast] Unele câmpuri sunt necompletate sau nu conțin date valide", screen);
        Assert.False(Ana.Newsletter);
        shop.Do($"type {Field("Entry \"E-mail\"")} {Email} x"); // an address with more after it is no address
        Assert.Contains("[toast] Unele câmpuri sunt necompletate sau nu conțin date valide", shop.Tap("Abonează-te", "Entry \"E-mail\""));
        Assert.False(Ana.Newsletter);

        shop.Do($"type {Field("Entry \"E-mail\"")} {Email}");
        screen = shop.Tap("Abonează-te", "Entry \"E-mail\"");

        Assert.Contains("[toast] Vă mulțumim pentru înregistrare!", screen);
        // The appended newline lets this match an empty entry even when it is the screen's last
        // line: the field is cleared after a successful subscribe.
        Assert.Contains("Entry \"E-mail\": \n", screen + "\n");
        Assert.True(Ana.Newsletter);
        // Restored so the next test that checks the flag starts unsubscribed.
        Ana.Newsletter = false;
    }

    [Fact]
    public void SearchSuggestsAsYouTypeAndSubmitListsTheMatches()
    {
        Home(false);
        shop.Tap("\\uF002");

        // write is followed by polling for suggestions, whereas type (used at the end of this
        // test) lands straight on the results listing.
        var screen = shop.Do($"write {Field("Caută în magazin")} vel");
        for (int i = 0; i < 6 && !screen.Contains("Trimmer Vela Pro T-Edge"); i++)
            screen = shop.Do("wait 0.5"); // the suggestions come once typing stops
        Assert.Contains("Label: Vela Pro", screen);
        for (int i = 0; i < 6 && screen.Contains("Trimmer Vela Pro T-Edge"); i++)
            screen = shop.Do(i == 0 ? $"write {Field("Caută în magazin")} velxq" : "wait 0.5"); // a term that matches nothing
        Assert.DoesNotContain("Trimmer Vela Pro T-Edge", screen);
        // Back to the matching term so a suggestion can be tapped and its product page opened.
        screen = shop.Do($"write {Field("Caută în magazin")} vel");
        for (int i = 0; i < 6 && !screen.Contains("Trimmer Vela Pro T-Edge"); i++)
            screen = shop.Do("wait 0.5");
        screen = shop.Tap("Trimmer Vela Pro T-Edge");
        Assert.Contains("ProductDetailsPage", screen);
        Assert.Contains("549,00 lei", screen);

        shop.RestartToHome();
        shop.Tap("\\uF002");
        // Submitting lists every product matching the term and leaves out the classic clipper.
        screen = shop.Do($"type {Field("Caută în magazin")} vela");
        Assert.Contains("Căutare „vela”", screen);
        Assert.Contains("Mașină de tuns Vela Pro X1 fără fir", screen);
        Assert.Contains("Trimmer Vela Pro T-Edge", screen);
        Assert.DoesNotContain("Nordic Blade Classic", screen);
    }

    [Fact]
    public void ListingSortsByPriceAndFiltersByThePriceRange()
    {
        Home(false);
        shop.Tap("Label: Accesorii");
        shop.Do($"pick {Field("Sortează după")} Preț: crescător");
        var screen = shop.Do("tap Button: Sortează");
        var names = new[] { "Perie de gât", "Set piepteni", "Pelerină", "Geantă organizator", "Foarfece Nordic" };
        // Offset of each name on the screen; the ordinal search gives -1 when a name is absent, so
        // p > 0 rejects missing names, and equality with the sorted copy requires the names in
        // exactly this order.
        var positions = names.Select(n => screen.IndexOf("Label: " + n, StringComparison.Ordinal)).ToList();
        // The screen is passed as the message so a failure shows what was rendered.
        Assert.True(positions.All(p => p > 0) && positions.SequenceEqual(positions.OrderBy(p => p)), screen);

        shop.RestartToHome();
        shop.Tap("Label: Mașini de tuns");
        screen = shop.Do("tap Filtre");
        // The slider starts at the category's lowest and highest price.
        Assert.Contains("RangeSlider: 449-899", screen);
        Assert.Contains("Label: În stoc", screen);
        // Narrowing to 800-900 keeps only the pricier clipper; the cheaper classic one must drop
        // out after applying.
        shop.Do($"type {shop.Phone.Find("RangeSlider")} 800-900");
        screen = shop.Do("tap Aplică filtrele");

        Assert.Contains("ProductsPage", screen);
        Assert.Contains("Mașină de tuns Vela Pro X1", screen);
        Assert.DoesNotContain("Nordic Blade Classic", screen);

        // Twenty extra products, ids 901 to 920, priced and stocked so they list normally, make
        // the all-products listing longer than its first page of 20 items.
        var more = Enumerable.Range(1, 20).Select(i => new server::StoreServer.Product { Id = 900 + i, Name = $"Pieptene {i}", SeName = $"pieptene-{i}", Price = 10, Stock = 5, Categories = { 104 } }).ToList();
        shop.Store.Products.AddRange(more);
        try
        {
            shop.RestartToHome();
            shop.Do("tap \\uF0C9");
            Assert.Contains("CollectionView: 20 items", shop.Tap("Toate produsele"));
            Assert.Contains("CollectionView: 30 items", shop.Do("scroll CollectionView")); // the second page is appended
        }
        finally
        {
            // Removed even when an assertion fails, since the store is shared with the other
            // tests.
            shop.Store.Products.RemoveAll(more.Contains);
        }
    }

    [Fact]
    public void LandingCategoryFromALinkShowsItsCountdownAndFilters()
    {
        Home(false);

        try
        {
            // A link carrying a category's SeName opens that category's landing listing with its
            // logo.
            var screen = shop.Do("link https://shop.example/oferte-de-sezon");

            Assert.Contains("ProductsPage", screen);
            Assert.Contains("logo-oferte-de-sezon.png", screen);
            Assert.Matches(@"Label: \d+ zile \d\d:\d\d:\d\d", screen); // counting down to the date in its meta keywords
            Assert.Contains("Foarfece Nordic Blade 6", screen);
            Assert.Contains("RangeSlider: 329-899", shop.Do("tap Filtre"));
            // Each pass re-reads the screen and the regex captures the bracketed index of the
            // checkbox whose next line is the label; toggling the same label twice leaves it
            // unticked.
            foreach (var label in new[] { "În promoție", "În promoție", "Nordic Blade" }) // on sale ticked, unticked once the server answered, then a brand
                shop.Do("toggle " + Regex.Match(shop.Phone.Screen(), $@"\[(\d+)\] CheckBox: \[.\]\n\s*Label: {label}\n").Groups[1].Value);
            screen = shop.Do("tap Aplică filtrele");
            Assert.Contains("Foarfece Nordic Blade 6", screen);
            Assert.DoesNotContain("Vela Pro", screen);
        }
        finally
        {
            // Set through reflection with a null target since the property is static.
            typeof(App).GetProperty(nameof(App.UrlRecord)).SetValue(null, null); // the link lives as long as the process does
        }
    }

    [Fact]
    public void BrandsAreGroupedByLetterAndABrandListsItsProducts()
    {
        Home(false);
        var lowercase = new server::StoreServer.Manufacturer { Id = 99, Name = "zenit", SeName = "zenit" }; // filed under Z
        shop.Store.Manufacturers.Add(lowercase);
        var screen = shop.Tap("Vezi toate", "Branduri");
        // Removed right after the page loads; the page text is already captured, so the order
        // check below still sees the added brand.
        shop.Store.Manufacturers.Remove(lowercase);

        Assert.Contains("BrandsPage", screen);
        // Pairs of offsets check alphabetical order across letter groups, ending with the added
        // lowercase brand after the V brand.
        Assert.True(screen.IndexOf("Aurora Cosmetics") < screen.IndexOf("Brio Barber") && screen.IndexOf("Nordic Blade") < screen.IndexOf("Vela Pro") && screen.IndexOf("Vela Pro") < screen.IndexOf("zenit"), screen);
        screen = shop.Tap("Label: Vela Pro");
        Assert.Contains("ProductsPage", screen);
        Assert.Contains("Trimmer Vela Pro T-Edge", screen);
        // The brand's listing holds only its own products; the wax from another brand is absent.
        Assert.DoesNotContain("Ceară de păr", screen);
    }

    [Fact]
    public void QuickAddPutsTheProductInTheCartAndAttributesAreAskedFirst()
    {
        Home();

        // Quick add from a home tile for a product without required attributes: one unit of
        // product 5 lands in the cart.
        var screen = shop.Tap("Adaugă în coș", "Aftershave Aurora Fresh");
        Assert.Contains("[toast] Produsul a fost adăugat în coșul de cumpărături", screen);
        Assert.Contains("ProductAddedToCartPopupPage", screen);
        Assert.Contains(Ana.Cart, i => i.ProductId == 5 && i.Quantity == 1);
        Assert.Contains("Label: Coș\n    Label: 1\n", shop.Do("tap Continuă cumpărăturile")); // the badge counts the quick add
        shop.Tap("Adaugă în coș", "Aftershave Aurora Fresh");

        screen = shop.Tap("Adaugă în coș", "Produse similare"); // the wax has a required attribute
        Assert.Contains("ProductAttributesPopupPage", screen);
        // The popup refuses to add until the required option is chosen, and leaving it with back
        // reports that nothing was added.
        Assert.Contains("[toast] Fixare este obligatoriu", shop.Do("tap Adaugă în coș"));
        Assert.Contains("[toast] Produsul nu a fost adăugat în coșul de cumpărături", shop.Do("back"));
        shop.Tap("Adaugă în coș", "Produse similare");
        shop.Tap("RadioButton", "Puternică");
        screen = shop.Do("tap Adaugă în coș");
        Assert.Contains("[toast] Produsul a fost adăugat în coșul de cumpărături", screen);
        // The cart item for product 4 must carry the chosen option among its attribute values.
        Assert.Contains(Ana.Cart, i => i.ProductId == 4 && i.Attributes.Values.Any(v => v.Contains(412)));

        screen = shop.Do("tap Vezi coșul");
        Assert.Contains("ShoppingCartPage", screen);
        // Emptied again so the next test's badges start at zero.
        Ana.Cart.Clear();
    }

    [Fact]
    public void ProductPageShowsDetailsAndAddsTheConfiguredProductToCartAndWishlist()
    {
        Home();
        var screen = Open("Mașină de tuns Vela Pro X1 fără fir");

        // Rating, review count, stock, shipping, related products, documents, video and both tier
        // and role prices are rendered on the page.
        foreach (var text in new[] { "ProductDetailsPage", "4,5 / 5", "2 recenzii", "În stoc", "Curier Cargus", "Produse similare", "Manual de utilizare",
                                 "videos/vela-pro-x1-prezentare", "Connect: 849,00 lei", "De la 3 buc.: 879,00 lei" })
            Assert.Contains(text, screen);
        // Adding before the required colour is picked is refused with a toast.
        Assert.Contains("[toast] Culoare este obligatoriu", shop.Do("tap Adaugă în coș"));

        screen = shop.Tap("RadioButton", "Auriu");
        // Picking the option updates the shown price.
        Assert.Contains("949", screen);
        // Raises the quantity from 1 to 2, which the cart check below expects.
        shop.Do("tap Button: +");
        screen = shop.Do("tap Adaugă în coș");
        Assert.Contains("[toast] Produsul a fost adăugat în coșul de cumpărături", screen);
        Assert.Contains(Ana.Cart, i => i.ProductId == 1 && i.Quantity == 2);

        shop.Do("back");
        Ana.Cart.Single(i => i.ProductId == 1).Quantity = 11; // 12 in stock: two more are refused
        screen = shop.Do("tap Adaugă în coș");
        // The refusal must show the not-added toast and must not open the added-to-cart popup.
        Assert.True(screen.Contains("[toast] Produsul nu a fost adăugat în coșul de cumpărături") && !screen.Contains("ProductAddedToCartPopupPage"), screen);
        screen = shop.Do("tap Adaugă în dorințe");
        Assert.Contains("[toast] Produsul a fost adăugat în lista de dorințe", screen);
        Assert.Contains(Ana.Wishlist, i => i.ProductId == 1);
        Ana.Cart.Clear();
        Ana.Wishlist.Clear();

        // The wishlist popup's continue button returns to the same product page.
        Assert.Contains("ProductDetailsPage", shop.Do("tap Continuă cumpărăturile"));
        screen = shop.Tap("Util (0)");
        // The helpful vote is stored on the server under the customer's id; it is removed at once,
        // and the screen captured before removal still shows the count of 1.
        var voted = shop.Store.ProductById(1).Reviews.Single(r => r.Votes.ContainsKey(Ana.Id));
        voted.Votes.Remove(Ana.Id);
        Assert.Contains("[toast] Vă mulțumim pentru vot", screen);
        Assert.Contains("Util (1)", screen);
    }

    [Fact]
    public void ComparedProductsAreListedSideBySide()
    {
        Home(false);
        Open("Mașină de tuns Vela Pro X1 fără fir");
        // Opened as a guest, so the reminder must be absent.
        Assert.DoesNotContain("Spune-ne părerea ta", shop.Phone.Screen()); // the review reminder is for customers only
        var screen = shop.Tap("Compară", "Adaugă în dorințe");
        Assert.Contains("[toast] Produsul a fost adăugat în lista de comparare", screen);
        // Adding the same product a second time is refused with a toast instead of being listed
        // twice.
        Assert.Contains("[toast] Produsul există deja în lista de comparare", shop.Tap("Compară", "Adaugă în dorințe"));

        shop.Tap("Trimmer Vela Pro T-Edge", "Produse similare");
        shop.Tap("Compară", "Adaugă în dorințe");
        screen = shop.Do("tap Button: Compară");
        Assert.Contains("CompareProductsPage", screen);
        // Both products' values are shown, with 120 min appearing before 90 min.
        Assert.True(screen.IndexOf("90 min") > screen.IndexOf("120 min"), screen); // the two side by side

        screen = shop.Do("tap Elimină");
        // Removing one leaves a single product, so the comparison page closes back to the product
        // page.
        Assert.Contains("ProductDetailsPage", screen); // one product left: nothing to compare
        Assert.Contains("1 produs", screen);
        // Each product other than product 2 is opened through its link and added; the screen after
        // the last add is kept for the count check.
        foreach (var product in shop.Store.Products.Where(p => p.Id != 2).Take(4))
        { shop.Do($"link https://shop.example/{product.SeName}"); screen = shop.Tap("Compară", "Adaugă în dorințe"); }
        Assert.Contains("4 produse", screen); // the fifth takes the place of the oldest
        shop.Do("tap Button: Compară");
        screen = shop.Do("tap Golire listă");
        // Emptying the list returns to the product page, which then shows no compare count.
        Assert.Contains("ProductDetailsPage", screen);
        Assert.DoesNotContain("1 produs", screen);
    }

    [Fact]
    public void OutOfStockProductOffersTheBackInStockAlertAndOneyPlans()
    {
        Home();
        shop.Tap("\\uF002");
        shop.Do($"type {Field("Caută în magazin")} classic");
        var screen = shop.Tap("Nordic Blade Classic");
        Assert.Contains("Stoc epuizat", screen);

        // Remembers whether product 3 was already on the customer's list and removes it, so the
        // first request must add it; the prior state is restored below.
        bool subscribed = Ana.BackInStock.Remove(3);
        shop.Tap("Anunță-mă când revine în stoc");
        screen = shop.Tap("Anunță-mă");
        Assert.True(Ana.BackInStock.Contains(3), screen);
        shop.Tap("Anunță-mă când revine în stoc");
        Assert.Contains("[toast] Sunteți deja abonat pentru acest produs", shop.Tap("Anunță-mă"));
        Assert.Contains(3, Ana.BackInStock); // told so, nothing is posted: still subscribed
        // Removed only if it was absent before the test, leaving a pre-existing subscription in
        // place.
        if (!subscribed)
            Ana.BackInStock.Remove(3);

        screen = shop.Do("tap Plătește în rate cu Oney");
        // The installments button opens its details page with the schedule down to the fourth
        // installment.
        Assert.Contains("OneyInstallmentDetailsPage", screen);
        Assert.Contains("Rata 4", screen);
    }

    [Fact]
    public void ReviewIsCheckedAndSentForApproval()
    {
        Home();
        var product = shop.Store.ProductById(2);
        // Counted first so the new review can be found by skipping the reviews that were already
        // there.
        int before = product.Reviews.Count;
        Open("Trimmer Vela Pro T-Edge");
        var screen = shop.Tap("Scrie o recenzie", "Label: Recenzii");
        Assert.Contains("AddProductReviewPage", screen);
        Assert.Contains("Label: Trimmer Vela Pro T-Edge", screen);
        // Submitting with nothing filled in is refused.
        Assert.Contains("[toast] Unele câmpuri sunt necompletate", shop.Do("tap Trimite recenzia"));

        shop.Do("tap 4★");
        shop.Do($"type {Field("Titlul recenziei")} Bun");
        shop.Do($"type {Field("Scrie părerea ta")} Taie bine, bateria ține mult.");
        screen = shop.Do("tap Trimite recenzia");

        Assert.Contains("[toast] Recenzia a fost trimisă și este în curs de aprobare", screen);
        Assert.Contains("ProductDetailsPage", screen);
        var review = Assert.Single(product.Reviews.Skip(before));
        // One tuple comparison checks rating, title, text and author together.
        Assert.Equal((4, "Bun", "Taie bine, bateria ține mult.", Ana.Id), (review.Rating, review.Title, review.Text, review.CustomerId));
        // Removed so the product's review list is unchanged for the other tests.
        product.Reviews.Remove(review);
    }
}
