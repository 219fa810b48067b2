// Stand-in for the shop's server: its in-memory state, seeded from seed.json beside it, and the shop's rules (prices, totals, tokens).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using DalvoZo.Core.ApiClient.Domain.Orders;

namespace StoreServer;

public sealed class Category { public int Id { get; set; } public string Name { get; set; } public string SeName { get; set; } public int ParentId { get; set; } public bool ShowOnHomePage { get; set; } public int DisplayOrder { get; set; } public string Template { get; set; } = "CategoryTemplate.ProductsInGridOrLines"; public string Description { get; set; } = ""; public string MetaKeywords { get; set; } = ""; }
public sealed class Manufacturer { public int Id { get; set; } public string Name { get; set; } public string SeName { get; set; } }
public sealed class AttrValue { public int Id { get; set; } public string Name { get; set; } public decimal PriceAdjustment { get; set; } public string Color { get; set; } public bool PreSelected { get; set; } }
public sealed class ProductAttr { public int Id { get; set; } public int AttributeId { get; set; } public string Name { get; set; } public string Control { get; set; } = "DropdownList"; public bool Required { get; set; } public List<AttrValue> Values { get; set; } = new(); }
public sealed class Spec { public string Group { get; set; } = "Specificații"; public string Name { get; set; } public string Value { get; set; } }
public sealed class Review { public int Id { get; set; } public int ProductId { get; set; } public int CustomerId { get; set; } public string CustomerName { get; set; } public string Title { get; set; } public string Text { get; set; } public int Rating { get; set; } public DateTime WrittenOn { get; set; } public bool Approved { get; set; } = true; public Dictionary<int, bool> Votes { get; set; } = new(); }
public sealed class Product
{
    public int Id { get; set; } public string Name { get; set; } public string SeName { get; set; } public string Sku { get; set; }
    public string ShortDescription { get; set; } = ""; public string FullDescription { get; set; } = "";
    public decimal Price { get; set; } public decimal OldPrice { get; set; } public int Stock { get; set; }
    public List<int> Categories { get; set; } = new(); public int ManufacturerId { get; set; } public bool MarkAsNew { get; set; }
    public DateTime CreatedOn { get; set; } public int Pictures { get; set; } = 1; public string Template { get; set; } = "ProductTemplate.Simple";
    public List<ProductAttr> Attributes { get; set; } = new(); public List<Spec> Specs { get; set; } = new();
    public List<int> Related { get; set; } = new(); public List<string> Tags { get; set; } = new(); public List<Review> Reviews { get; set; } = new();
    public List<string> Attachments { get; set; } = new(); public bool BackInStockAllowed { get; set; } = true;
    public Dictionary<int, decimal> TierPrices { get; set; } = new(); public List<string> Videos { get; set; } = new(); public DateTime? PreOrder { get; set; } public decimal MembershipPrice { get; set; }
}
public sealed class CheckoutAttr { public int Id { get; set; } public string Name { get; set; } public string TextPrompt { get; set; } public bool Required { get; set; } public List<AttrValue> Values { get; set; } = new(); }
public sealed class Discount { public int Id { get; set; } public string Code { get; set; } public decimal Percent { get; set; } public decimal Amount { get; set; } }
public sealed class Gift { public int ProductId { get; set; } public decimal MinSubtotal { get; set; } }
public sealed class ShippingMethod { public string Name { get; set; } public string SystemName { get; set; } public string Description { get; set; } public decimal Rate { get; set; } public string Picture { get; set; } }
public sealed class PickupPoint { public string Id { get; set; } public string Name { get; set; } public string Description { get; set; } public string Provider { get; set; } public decimal Fee { get; set; } }
public sealed class PaymentMethod { public string SystemName { get; set; } public string Name { get; set; } public string Description { get; set; } public decimal Fee { get; set; } public bool Redirect { get; set; } }
public sealed class Street { public int Id { get; set; } public string Name { get; set; } public string Zip { get; set; } public List<StreetNumbers> Numbers { get; set; } = new(); }
public sealed class StreetNumbers { public int From { get; set; } public int To { get; set; } public string Zip { get; set; } }
public sealed class Locker { public int Id { get; set; } public string Name { get; set; } public string Address { get; set; } public decimal Lat { get; set; } public decimal Lng { get; set; } }
public sealed class City { public int Id { get; set; } public string Name { get; set; } public List<Street> Streets { get; set; } = new(); public List<Locker> Lockers { get; set; } = new(); }
public sealed class StateProvince { public int Id { get; set; } public string Name { get; set; } public List<City> Cities { get; set; } = new(); }
public sealed class Country { public int Id { get; set; } public string Name { get; set; } public List<StateProvince> States { get; set; } = new(); }
public sealed class Topic { public int Id { get; set; } public string SeName { get; set; } public string Title { get; set; } public string Body { get; set; } public string ButtonColor { get; set; } public string FontColor { get; set; } public List<ActionModelDto> Actions { get; set; } = new(); }
public sealed class Story { public int Id { get; set; } public string Picture { get; set; } public string EntityType { get; set; } = "None"; public int EntityId { get; set; } public string Action { get; set; } = "DoNothing"; public string TargetUrl { get; set; } = ""; public DateTime Start { get; set; } public DateTime End { get; set; } public string ButtonColor { get; set; } public string TextColor { get; set; } }
public sealed class Slide { public int Id { get; set; } public string Zone { get; set; } public string Picture { get; set; } public string Action { get; set; } = "DoNothing"; public string EntityType { get; set; } = "None"; public int EntityId { get; set; } public string EntityName { get; set; } = ""; public string TargetUrl { get; set; } = ""; }
public sealed class Carousel { public int Id { get; set; } public string Zone { get; set; } public string Title { get; set; } public string Source { get; set; } = "products"; public List<int> Ids { get; set; } = new(); }
public sealed class HtmlWidget { public int Id { get; set; } public string Zone { get; set; } public string Name { get; set; } public string Html { get; set; } }
public sealed class Partner { public int Id { get; set; } public string Name { get; set; } public string SeName { get; set; } public string Category { get; set; } public string Description { get; set; } public List<string> Applications { get; set; } = new(); }
public sealed class UpdateSetting { public int Store { get; set; } public int Mandatory { get; set; } public int Optional { get; set; } }
public sealed class Address
{
    public int Id { get; set; } public string FirstName { get; set; } public string LastName { get; set; } public string Email { get; set; } public string Company { get; set; }
    public string VatNumber { get; set; } public string RegistrationNumber { get; set; } public int CountryId { get; set; } = 1; public int StateId { get; set; } public int CityId { get; set; }
    public string City { get; set; } public int StreetId { get; set; } public string Address1 { get; set; } public string StreetNumber { get; set; } public string Building { get; set; }
    public string Entrance { get; set; } public string Apartment { get; set; } public string Zip { get; set; } public string Phone { get; set; } public bool IsCompany { get; set; }
}
public sealed class Card { public int Id { get; set; } public string Name { get; set; } public string Type { get; set; } = "Visa"; public string Number { get; set; } public DateTime Expires { get; set; } public bool Preferred { get; set; } }
public sealed class CartItem { public int Id { get; set; } public int ProductId { get; set; } public int Quantity { get; set; } public Dictionary<int, List<int>> Attributes { get; set; } = new(); }
public sealed class PointsEntry { public int Id { get; set; } public int Points { get; set; } public int Balance { get; set; } public string Message { get; set; } public DateTime CreatedOn { get; set; } public DateTime? EndDate { get; set; } }
public sealed class CheckoutState { public int BillingAddressId { get; set; } public int ShippingAddressId { get; set; } public bool BillToDifferent { get; set; } public bool Pickup { get; set; } public string ShippingMethod { get; set; } public string PickupPointId { get; set; } public int LockerId { get; set; } public string PaymentMethod { get; set; } public bool UseRewardPoints { get; set; } public string InstallmentId { get; set; } }
public sealed class Customer
{
    public int Id { get; set; } public Guid Guid { get; set; } = Guid.NewGuid(); public string Email { get; set; } public string Password { get; set; }
    public string FirstName { get; set; } = ""; public string LastName { get; set; } = ""; public string Phone { get; set; } = ""; public bool IsGuest { get; set; } public bool IsAdmin { get; set; }
    public string Role { get; set; } = "Registered"; public int LanguageId { get; set; } = 1; public bool Newsletter { get; set; } public bool DeletionRequested { get; set; }
    public List<Address> Addresses { get; set; } = new(); public List<Card> Cards { get; set; } = new(); public List<PointsEntry> RewardPoints { get; set; } = new();
    public List<string> ExternalIds { get; set; } = new(); public List<string> OldPasswords { get; set; } = new();
    public List<CartItem> Cart { get; set; } = new(); public List<CartItem> Wishlist { get; set; } = new(); public List<int> Discounts { get; set; } = new();
    public Dictionary<int, List<int>> CheckoutAttributes { get; set; } = new(); public int GiftId { get; set; } public CheckoutState Checkout { get; set; } = new();
    public HashSet<int> BackInStock { get; set; } = new(); public HashSet<int> ReviewPrompts { get; set; } = new(); public HashSet<int> FoundOrders { get; set; } = new(); public string RecoveryToken { get; set; } public DateTime RecoveryExpires { get; set; } public bool RecoveryUsed { get; set; }
    public int PointsBalance => RewardPoints.Sum(p => p.Points);
}
public sealed class OrderLine { public int Id { get; set; } public int ProductId { get; set; } public string Name { get; set; } public string Sku { get; set; } public string AttributeInfo { get; set; } = ""; public decimal UnitPrice { get; set; } public int Quantity { get; set; } public Dictionary<int, List<int>> Attributes { get; set; } = new(); }
public sealed class Shipment { public int Id { get; set; } public string TrackingNumber { get; set; } public DateTime? ShippedDate { get; set; } public DateTime? DeliveryDate { get; set; } public List<string> Events { get; set; } = new(); }
public sealed class ReturnRequest { public int Id { get; set; } public int OrderId { get; set; } public Dictionary<int, int> Quantities { get; set; } = new(); public string Reason { get; set; } public string Action { get; set; } public string Comments { get; set; } public DateTime CreatedOn { get; set; } }
public sealed class Order
{
    public int Id { get; set; } public string Number { get; set; } public int CustomerId { get; set; } public DateTime CreatedOn { get; set; } public OrderStatus Status { get; set; } = OrderStatus.Pending;
    public bool Paid { get; set; } public string PaymentMethod { get; set; } public string ShippingMethod { get; set; } public bool Pickup { get; set; } public string PickupPoint { get; set; }
    public Address Billing { get; set; } public Address Shipping { get; set; } public List<OrderLine> Lines { get; set; } = new();
    public decimal Subtotal { get; set; } public decimal ShippingCost { get; set; } public decimal Discount { get; set; } public int RedeemedPoints { get; set; } public decimal RedeemedAmount { get; set; } public decimal Total { get; set; }
    public List<Shipment> Shipments { get; set; } = new(); public string CancelReason { get; set; } public int DaysAgo { get; set; }
}
public sealed class Subscription { public int Id { get; set; } public int CustomerId { get; set; } public int OrderId { get; set; } public bool AutoRenew { get; set; } public DateTime NextPayment { get; set; } }
public sealed class Totals { public decimal Subtotal, Attributes, Discount, Shipping, Redeemed, Total; public int RedeemedPoints, WillEarn; public bool ShippingKnown; }

public sealed class Store
{
    public static readonly NumberFormatInfo Ro = new() { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

    // Seeded data (names as in seed.json, snake_case).
    public string CurrencyFormatting { get; set; } = "0.00 lei"; public string LanguageCulture { get; set; } = "ro-RO";
    public double StoryPeriodHours { get; set; } = 24; public decimal FreeShippingOver { get; set; } = 500; public decimal PointValue { get; set; } = 0.1m; public decimal PointsPerLeu { get; set; } = 0.1m;
    public bool TermsOfServiceOnConfirm { get; set; } = true; public decimal OneyMin { get; set; } = 150; public decimal OneyMax { get; set; } = 5000; public bool StoreClosed { get; set; } public DateTime? BlackFridayCounterExpireDate { get; set; }
    public bool ServerError { get; set; } public string ShopUrl { get; set; } = "https://shop.example"; public string PaymentReturnUrl { get; set; } = "";
    public Dictionary<string, string> Settings { get; set; } = new(); public List<UpdateSetting> UpdateSettings { get; set; } = new();
    public List<Customer> Customers { get; set; } = new(); public List<Category> Categories { get; set; } = new(); public List<Manufacturer> Manufacturers { get; set; } = new();
    public List<Product> Products { get; set; } = new(); public List<CheckoutAttr> CheckoutAttributes { get; set; } = new(); public List<Discount> Discounts { get; set; } = new();
    public List<Gift> Gifts { get; set; } = new(); public List<ShippingMethod> ShippingMethods { get; set; } = new(); public List<PickupPoint> PickupPoints { get; set; } = new();
    public List<PaymentMethod> PaymentMethods { get; set; } = new(); public List<Country> Countries { get; set; } = new(); public List<Topic> Topics { get; set; } = new();
    public List<Story> Stories { get; set; } = new(); public List<Slide> Slides { get; set; } = new(); public List<Carousel> Carousels { get; set; } = new();
    public List<int> SaleOfTheDay { get; set; } = new(); public List<HtmlWidget> HtmlWidgets { get; set; } = new(); public List<Partner> Partners { get; set; } = new();
    public List<Order> Orders { get; set; } = new(); public List<ReturnRequest> ReturnRequests { get; set; } = new(); public List<Subscription> Subscriptions { get; set; } = new();
    public List<Address> Companies { get; set; } = new(); public Dictionary<string, string> Files { get; set; } = new();

    // What the server received, for callers (tests) to inspect.
    public List<string> Events { get; } = new(); public List<string> Logs { get; } = new(); public List<string> Messages { get; } = new();
    public Dictionary<string, int> Tokens { get; } = new(); public string BaseUrl { get; set; } = "http://127.0.0.1:5080";
    public TextWriter Out = TextWriter.Null; // where the e-mails it sends are printed: the console of the command-line server (a field: not seeded)
    private int nextId = 10000;

    public static Store Load(string path)
    {
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Json.Options);
        foreach (var p in store.Products) foreach (var r in p.Reviews) { r.ProductId = p.Id; if (r.Id == 0) r.Id = store.NewId(); }
        foreach (var order in store.Orders)
        {
            // Seeded orders are dated relative to the start (days_ago); delivered ones get their shipment dates.
            order.CreatedOn = DateTime.UtcNow.Date.AddDays(-order.DaysAgo).AddHours(10);
            foreach (var shipment in order.Shipments.Where(_ => order.Status == OrderStatus.Complete))
            {
                shipment.ShippedDate = order.CreatedOn.AddDays(1); shipment.DeliveryDate = order.CreatedOn.AddDays(2);
            }
        }
        return store;
    }

    public int NewId() => ++nextId;
    public string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    public static string Money(decimal value) => value.ToString("#,##0.00", Ro) + " lei";
    public string Url(string path) => BaseUrl.TrimEnd('/') + "/" + path.TrimStart('/');
    public string Picture(string name, int size = 0) => Url($"images/{name}" + (name.Contains('.') ? "" : ".png") + (size > 0 ? $"?size={size}" : ""));

    public Customer CustomerByToken(string token) => token != null && Tokens.TryGetValue(token, out var id) ? Customers.FirstOrDefault(c => c.Id == id) : null;
    public Customer ByEmail(string email) => Customers.FirstOrDefault(c => !c.IsGuest && string.Equals(c.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
    public string IssueToken(Customer customer) { var token = NewToken(); Tokens[token] = customer.Id; return token; }
    public Customer NewGuest() { var guest = new Customer { Id = NewId(), IsGuest = true, Role = "Guests" }; Customers.Add(guest); return guest; }
    public Product ProductById(int id) => Products.FirstOrDefault(p => p.Id == id);
    public Category CategoryById(int id) => Categories.FirstOrDefault(c => c.Id == id);
    public Manufacturer ManufacturerById(int id) => Manufacturers.FirstOrDefault(m => m.Id == id);
    public IEnumerable<Category> Children(int id) => Categories.Where(c => c.ParentId == id).OrderBy(c => c.DisplayOrder);

    /// <summary>The category and all its descendants.</summary>
    public HashSet<int> Subtree(int id)
    {
        var ids = new HashSet<int> { id };
        foreach (var child in Children(id)) ids.UnionWith(Subtree(child.Id));
        return ids;
    }

    public IEnumerable<Product> InCategory(int id) { var ids = Subtree(id); return Products.Where(p => p.Categories.Any(ids.Contains)); }

    public IEnumerable<AttrValue> SelectedValues(Product product, Dictionary<int, List<int>> attributes) =>
        product.Attributes.SelectMany(a => a.Values.Where(v => attributes.TryGetValue(a.Id, out var ids) && ids.Contains(v.Id)));

    public decimal UnitPrice(Product product, Dictionary<int, List<int>> attributes) => product.Price + SelectedValues(product, attributes).Sum(v => v.PriceAdjustment);

    public string AttributeInfo(Product product, Dictionary<int, List<int>> attributes) =>
        string.Join("<br />", product.Attributes.Where(a => attributes.ContainsKey(a.Id)).Select(a => $"{a.Name}: {string.Join(", ", a.Values.Where(v => attributes[a.Id].Contains(v.Id)).Select(v => v.Name))}"));

    /// <summary>Required attributes missing from a selection, as warnings.</summary>
    public List<string> AttributeWarnings(Product product, Dictionary<int, List<int>> attributes) =>
        product.Attributes.Where(a => a.Required && (!attributes.TryGetValue(a.Id, out var ids) || ids.Count == 0)).Select(a => $"Selectați {a.Name}").ToList();

    public List<string> StockWarnings(Product product, int quantity) =>
        product.Stock <= 0 ? new() { "Produsul nu este în stoc" } : quantity > product.Stock ? new() { $"Cantitatea maximă disponibilă este {product.Stock}" } : new();

    public Gift EligibleGift(Customer customer, decimal subtotal) => Gifts.FirstOrDefault(g => g.ProductId == customer.GiftId && subtotal >= g.MinSubtotal);

    public decimal CartSubtotal(Customer customer) => customer.Cart.Sum(i => UnitPrice(ProductById(i.ProductId), i.Attributes) * i.Quantity);

    public decimal ShippingRate(Customer customer, decimal subtotal)
    {
        var checkout = customer.Checkout;
        var rate = checkout.Pickup ? PickupPoints.FirstOrDefault(p => p.Id == checkout.PickupPointId || (checkout.LockerId > 0 && p.Description.Contains("locker", StringComparison.OrdinalIgnoreCase)))?.Fee ?? 0
            : (ShippingMethods.FirstOrDefault(m => m.SystemName == checkout.ShippingMethod) ?? ShippingMethods.FirstOrDefault())?.Rate ?? 0;
        return subtotal >= FreeShippingOver ? 0 : rate;
    }

    /// <summary>Totals of a customer's cart: subtotal, checkout attributes, coupon discount, shipping, reward points.</summary>
    public Totals ComputeTotals(Customer customer)
    {
        var totals = new Totals { Subtotal = CartSubtotal(customer) };
        totals.Attributes = CheckoutAttributes.SelectMany(a => a.Values.Where(v => customer.CheckoutAttributes.TryGetValue(a.Id, out var ids) && ids.Contains(v.Id))).Sum(v => v.PriceAdjustment);
        totals.Subtotal += totals.Attributes;
        foreach (var discount in Discounts.Where(d => customer.Discounts.Contains(d.Id)))
            totals.Discount += Math.Round(totals.Subtotal * discount.Percent / 100m, 2) + discount.Amount;
        totals.Discount = Math.Min(totals.Discount, totals.Subtotal);
        totals.ShippingKnown = customer.Cart.Count > 0;
        totals.Shipping = customer.Cart.Count > 0 ? ShippingRate(customer, totals.Subtotal) : 0;
        var beforePoints = totals.Subtotal - totals.Discount + totals.Shipping;
        if (customer.Checkout.UseRewardPoints && customer.PointsBalance > 0 && PointValue > 0)
        {
            totals.RedeemedPoints = (int)Math.Min(customer.PointsBalance, Math.Floor(beforePoints / PointValue));
            totals.Redeemed = totals.RedeemedPoints * PointValue;
        }
        totals.Total = beforePoints - totals.Redeemed;
        totals.WillEarn = (int)Math.Floor(totals.Total * PointsPerLeu);
        return totals;
    }

    public static string OrderStatusText(OrderStatus status) => status switch
    {
        OrderStatus.Processing => "În procesare", OrderStatus.Complete => "Finalizată", OrderStatus.Cancelled => "Anulată", _ => "În așteptare"
    };

    public bool IsDeliverable(Address address) => address != null && !string.IsNullOrWhiteSpace(address.FirstName + address.Company) && address.StateId > 0 && !string.IsNullOrWhiteSpace(address.Address1);

    public string StateName(int id) => Countries.SelectMany(c => c.States).FirstOrDefault(s => s.Id == id)?.Name ?? "";
    public City CityById(int id) => Countries.SelectMany(c => c.States).SelectMany(s => s.Cities).FirstOrDefault(c => c.Id == id);
    public Locker LockerById(int id) => Countries.SelectMany(c => c.States).SelectMany(s => s.Cities).SelectMany(c => c.Lockers).FirstOrDefault(l => l.Id == id);
}
