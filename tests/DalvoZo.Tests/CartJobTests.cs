/*
 * Exercises the cart, gift, wishlist and card checkout through the app while reading and changing
 * the customer object kept by the test server, whose types come in through the server extern
 * alias. Each test starts with LoggedInWithCart, which empties that customer's cart state, adds
 * the given number of aftershave units and opens home. Each test ends with Reset in finally, so
 * the next test finds nothing left behind. Results are checked on the screen text, the toast lines
 * in shop.Phone.Lines and the server objects.
 */
extern alias server;
using Xunit;
using CartItem = server::StoreServer.CartItem;
using Customer = server::StoreServer.Customer;

namespace DalvoZo.Tests;

[Collection("shop")]
public class CartJobTests
{
    private readonly Shop shop;

    public CartJobTests(Shop shop) => this.shop = shop;

    [Fact]
    public async Task CartQuantityAttributeCouponAndRemoveKeepTheTotalsRight()
    {
        var customer = LoggedInWithCart(1);
        try
        {
            shop.Do("tap Label: Coș");
            Assert.Contains("Aftershave Aurora Fresh 150 ml", shop.Phone.Screen());
            Assert.DoesNotContain("Label: ,00", shop.Phone.Screen()); // no struck-out "0,00 lei" old price
            Assert.Contains("transport gratuit", shop.Phone.Screen()); // 500 lei threshold, from the cart's answer

            // One tap of + raises the server line to 2, and the cart then warns that the required
            // attribute has no value yet.
            shop.Do("tap Button: +");
            Assert.Equal(2, customer.Cart.Single().Quantity);
            Assert.Contains("[toast] Servicii suplimentare este obligatoriu.", shop.Phone.Lines); // the seed's required attribute, none chosen yet
            // The check box sits one control before "Asigurare colet" in the screen list.
            shop.Do("toggle " + (shop.Phone.Find("Asigurare colet") - 1));
            shop.Do("type " + shop.Phone.Find("Cod cupon") + " dalvozo10");
            var screen = shop.Do("tap Aplică");

            Assert.Contains("[toast] Cantitatea a fost modificată", shop.Phone.Lines);
            Assert.Contains("[toast] Cuponul a fost aplicat", shop.Phone.Lines);
            Assert.Single(shop.Phone.Lines, l => l == "[toast] Servicii suplimentare este obligatoriu."); // not again once a value is chosen
            // 2 × 59,99 + 9,99 insurance = 129,97; 10 % off = 13,00; shipping 19,99 under the free-shipping threshold.
            Assert.Contains("Label: 129,97 lei", screen);
            Assert.Contains("Label: -13,00 lei", screen);
            Assert.Contains("Label: 19,99 lei", screen);
            // Total: 129,97 − 13,00 + 19,99 = 136,96 lei.
            Assert.Contains("Label: 136,96 lei", screen);
            Assert.Contains("Label: 13 puncte", screen);
            // The ticked box is saved on the server as the customer's checkout attribute choice
            // under key 1.
            Assert.Equal(new List<int> { 2 }, customer.CheckoutAttributes[1]);

            shop.Do("tap Label: \\uF00D"); // the coupon's remove icon
            // Removing the only product empties the cart; the coupon was already removed by the
            // icon tap, so discounts are empty too.
            screen = shop.Do("tap Button: Șterge");

            Assert.Contains("[toast] Cuponul a fost eliminat", shop.Phone.Lines);
            Assert.Contains("[toast] Produsul a fost eliminat din coșul de cumpărături", shop.Phone.Lines);
            Assert.Contains("Coșul dumneavoastră de cumpărături este gol", screen);
            Assert.Empty(customer.Cart);
            Assert.Empty(customer.Discounts);
        }
        finally
        {
            Reset(customer);
        }
    }

    [Fact]
    public async Task GiftChosenAboveItsThresholdIsAFreeLineOfTheCart()
    {
        var customer = LoggedInWithCart(9); // 9 × 59,99 = 539,91, above the 500 lei gift
        try
        {
            var screen = shop.Do("tap Label: Coș");
            Assert.Contains("Alege cadoul", screen);
            Assert.Contains("Label: Gratuit", screen); // free shipping over 500 lei
            shop.Tap("Geantă organizator"); // the 1000 lei gift: refused
            Assert.Contains("[toast] Cadoul nu a fost selectat", shop.Phone.Lines);

            shop.Tap("Perie de gât");

            Assert.Contains("[toast] Cadoul a fost selectat", shop.Phone.Lines);
            // The choice is saved as the product id of the gift whose threshold is 500 lei.
            Assert.Equal(shop.Store.Gifts.Single(g => g.MinSubtotal == 500).ProductId, customer.GiftId);
        }
        finally
        {
            Reset(customer);
        }
    }

    [Fact]
    public async Task WishlistItemMovesToTheCart()
    {
        var customer = LoggedInWithCart(0);
        customer.Wishlist.Add(new CartItem { Id = shop.Store.NewId(), ProductId = Aftershave.Id, Quantity = 1 });
        try
        {
            var screen = shop.Do("tap Label: Favorite");
            Assert.Contains("Aftershave Aurora Fresh 150 ml", screen);

            screen = shop.Do("tap Mută în coș");

            Assert.Contains("[toast] Produsul a fost mutat în coșul de cumpărături", shop.Phone.Lines);
            Assert.Contains("Lista dumneavoastră de dorințe este goală", screen);
            Assert.Empty(customer.Wishlist);
            Assert.Equal(Aftershave.Id, customer.Cart.Single().ProductId);
        }
        finally
        {
            Reset(customer);
        }
    }

    [Fact]
    public async Task CheckoutWithCardPlacesTheOrderThatStaysUnpaid()
    {
        var customer = LoggedInWithCart(3); // 179,97 lei: Oney offers plans
        var orders = shop.Store.Orders.Count;
        var points = customer.RewardPoints.Count;
        try
        {
            shop.Do("tap Label: Coș");
            var screen = shop.Tap("Finalizează comanda");
            Assert.Contains("CheckoutPage", screen);
            Assert.Contains(customer.Addresses[0].Address1, screen); // the address cards show their text

            shop.Tap("Plată în rate Oney");
            shop.Tap("Card online");
            Assert.Contains("Rata 1", shop.Tap("Plată în rate Oney")); // chosen again, the plans still show
            shop.Tap("Card online");
            shop.Tap("Sunt de acord"); // the row toggles its box
            screen = shop.Tap("Plasează comanda");
            // The payment page appears after the order is placed, so this polls up to 10 times
            // with "wait 0.3" for it.
            for (var i = 0; i < 10 && !screen.Contains("RedirectForPaymentPage"); i++)
                screen = shop.Phone.Run("wait 0.3");

            Assert.Contains("RedirectForPaymentPage", screen);
            // The new order is the last one; the count saved before the test shows exactly one was
            // added.
            var order = shop.Store.Orders.Last();
            Assert.Equal(orders + 1, shop.Store.Orders.Count);
            Assert.Equal(customer.Id, order.CustomerId);
            Assert.Equal(shop.Store.PaymentMethods.Single(p => p.Name == "Card online").SystemName, order.PaymentMethod);
            Assert.Empty(customer.Cart);
            screen = shop.Do($"navigate {shop.Phone.Find("WebView")} {shop.Url}barber-return"); // the billing page sends the shopper back
            Assert.Contains("OrderPlacedPage", screen);
            Assert.Contains("Plata comenzii este în așteptare", screen, StringComparison.OrdinalIgnoreCase);
        }
        finally
        {
            // Removes only this customer's orders appended during the test, and only the reward
            // point entries added after the saved count.
            shop.Store.Orders.RemoveAll(o => o.CustomerId == customer.Id && shop.Store.Orders.IndexOf(o) >= orders);
            customer.RewardPoints.RemoveRange(points, customer.RewardPoints.Count - points);
            Reset(customer);
        }
    }

    /// <summary>
    /// The first product whose name starts with "Aftershave"; the totals worked out above use its
    /// unit price of 59,99.
    /// </summary>
    private server::StoreServer.Product Aftershave => shop.Store.Products.First(p => p.Name.StartsWith("Aftershave"));

    /// <summary>
    /// Resets the server customer first, so a quantity of 0 leaves an empty cart. It then opens the
    /// app's home and returns the server object that the test checks and later resets.
    /// </summary>
    private Customer LoggedInWithCart(int quantity)
    {
        var customer = shop.Store.Customers.First(c => c.Email == "customer@dalvozo.test");
        Reset(customer);
        if (quantity > 0)
            customer.Cart.Add(new CartItem { Id = shop.Store.NewId(), ProductId = Aftershave.Id, Quantity = quantity });
        shop.Home();
        return customer;
    }

    /// <summary>
    /// Clears only cart-related state; the checkout test removes the orders and reward points it
    /// added itself.
    /// </summary>
    private static void Reset(Customer customer)
    {
        customer.Cart.Clear();
        customer.Wishlist.Clear();
        customer.Discounts.Clear();
        customer.CheckoutAttributes.Clear();
        customer.GiftId = 0;
    }
}
