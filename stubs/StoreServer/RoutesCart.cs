// Stand-in for the shop's server: cart and wishlist per customer (quantities, attributes, stock), checkout attributes, coupons, gifts, totals.
using System;
using static StoreServer.Api;

namespace StoreServer;

public static class RoutesCart
{
    public const int GiftItemBase = 900000;

    public static void Map(WebApplication app)
    {
        var store = app.Services.GetService(typeof(Store)) as Store;

        app.MapGet(F + "ShoppingCart/GetShoppingCartItemsCount", (HttpContext c) => Customer(c, customer =>
            J(new ShoppingCartItemsCountModelDto { ShoppingCartItemsCount = customer.Cart.Sum(i => i.Quantity), WishlistItemsCount = customer.Wishlist.Sum(i => i.Quantity) })));
        app.MapPost(F + "ShoppingCart/AddProductToCartFromDetails/{productId:int}", (HttpContext c, int productId) => Customer(c, customer =>
        {
            if (store.ProductById(productId) is not { } product) return Status(404);
            var wishlist = Q(c, "shoppingCartType") == nameof(ShoppingCartType.Wishlist);
            var form = Body<Dictionary<string, string>>(c) ?? new();
            var quantity = int.TryParse(form.GetValueOrDefault($"addtocart_{productId}.EnteredQuantity"), out var q) ? q : 1;
            var attributes = product.Attributes.Where(a => form.ContainsKey($"product_attribute_{a.Id}"))
                .ToDictionary(a => a.Id, a => Ids(form[$"product_attribute_{a.Id}"]).Where(id => a.Values.Any(v => v.Id == id)).ToList());
            var list = wishlist ? customer.Wishlist : customer.Cart;
            var existing = list.FirstOrDefault(i => i.ProductId == productId && Same(i.Attributes, attributes));
            var errors = store.AttributeWarnings(product, attributes);
            if (quantity <= 0) errors.Add("Cantitatea trebuie să fie pozitivă");
            if (!wishlist) errors.AddRange(store.StockWarnings(product, quantity + (existing?.Quantity ?? 0)));
            if (errors.Count > 0) return J(new AddProductToCartResponse { Success = false, Errors = errors, Model = wishlist ? WishlistAsCart(store, customer, 0) : CartDto(store, customer, 0) });
            if (existing != null) existing.Quantity += quantity;
            else list.Add(new CartItem { Id = store.NewId(), ProductId = productId, Quantity = quantity, Attributes = attributes });
            return J(new AddProductToCartResponse { Success = true, Errors = new(), Model = wishlist ? WishlistAsCart(store, customer, 0) : CartDto(store, customer, 0) });
        }));
        app.MapGet(F + "ShoppingCart/AdvancedCart/{imageSize:int}", (HttpContext c, int imageSize) => Customer(c, customer => J(CartDto(store, customer, imageSize))));
        app.MapPost(F + "ShoppingCart/UpdateCart", (HttpContext c) => Customer(c, customer =>
        {
            var form = Body<Dictionary<string, string>>(c) ?? new();
            Update(customer.Cart, form);
            SetCheckoutAttributes(store, customer, form);
            return J(CartDto(store, customer, 0));
        }));
        app.MapPost(F + "ShoppingCart/CheckoutAttributeChange", (HttpContext c) => Customer(c, customer =>
        {
            SetCheckoutAttributes(store, customer, Body<Dictionary<string, string>>(c) ?? new());
            var totals = store.ComputeTotals(customer);
            return J(new CheckoutAttributeChangeResponse { OrderTotalsModel = TotalsDto(store, totals), Discount = totals.Discount > 0 ? "-" + Store.Money(totals.Discount) : null, DiscountValue = -totals.Discount });
        }));
        app.MapPost(F + "ShoppingCart/ApplyDiscountCoupon", (HttpContext c) => Customer(c, customer =>
        {
            SetCheckoutAttributes(store, customer, Body<Dictionary<string, string>>(c) ?? new());
            var discount = store.Discounts.FirstOrDefault(d => string.Equals(d.Code, Q(c, "discountCouponCode")?.Trim(), StringComparison.OrdinalIgnoreCase));
            var applied = discount != null && customer.Cart.Count > 0 && !customer.Discounts.Contains(discount.Id);
            if (applied) customer.Discounts.Add(discount.Id);
            var cart = CartDto(store, customer, 0);
            cart.DiscountBox.IsApplied = applied;
            cart.DiscountBox.Messages = new() { applied ? "Cuponul a fost aplicat" : discount == null ? "Cuponul nu este valid" : "Cuponul nu poate fi aplicat" };
            return J(cart);
        }));
        app.MapPost(F + "ShoppingCart/RemoveDiscountCoupon", (HttpContext c) => Customer(c, customer =>
        {
            var removed = (Body<Dictionary<string, string>>(c) ?? new()).Keys.Where(k => k.StartsWith("removediscount-"))
                .Sum(k => int.TryParse(k.Substring("removediscount-".Length), out var id) ? customer.Discounts.RemoveAll(d => d == id) : 0);
            return removed == 0 ? Status(404) : J(CartDto(store, customer, 0));
        }));
        app.MapGet(F + "Gifts/CartGifts", (HttpContext c) => Customer(c, customer =>
        {
            var subtotal = store.CartSubtotal(customer);
            var thresholds = store.Gifts.Select(g => g.MinSubtotal).Distinct().OrderBy(v => v).ToList();
            var next = thresholds.Where(v => v > subtotal).Cast<decimal?>().FirstOrDefault();
            return J(new GiftsModelDto
            {
                SubTotal = Store.Money(subtotal), SubTotalValue = subtotal, CurrencySymbol = "lei",
                NextGiftShoppingCartSubtotalValue = next, NextGiftShoppingCartSubtotal = next == null ? null : Store.Money(next.Value),
                NextGiftShoppingCartSubtotalProgress = next == null || customer.Cart.Count == 0 ? null : $"Mai adăugați {Store.Money(next.Value - subtotal)} pentru următorul cadou",
                ShoppingCartSubtotals = thresholds.Select(Store.Money).ToList(), ShoppingCartSubtotalValues = thresholds,
                Gifts = customer.Cart.Count == 0 ? new List<GiftsModelDto.GiftModelDto>() : store.Gifts.Select(g => store.ProductById(g.ProductId) is not { } p ? null : new GiftsModelDto.GiftModelDto
                {
                    Id = p.Id, Name = p.Name, SeName = p.SeName, Price = Store.Money(p.Price), PriceValue = p.Price, AttributeDescription = "", Selected = customer.GiftId == p.Id && subtotal >= g.MinSubtotal,
                    ShoppingCartSubtotal = Store.Money(g.MinSubtotal), ShoppingCartSubtotalValue = g.MinSubtotal, DefaultPictureModel = Pictures.Of(store, p.SeName + "-1", QInt(c, "imageSize")), ReviewOverviewModel = Catalog.ReviewOverview(p)
                }).Where(g => g != null).ToList()
            });
        }));
        app.MapPost(F + "Gifts/SelectGift", (HttpContext c) => Customer(c, customer =>
        {
            var gift = store.Gifts.FirstOrDefault(g => g.ProductId == QInt(c, "id"));
            if (gift == null) return Status(404);
            if (store.CartSubtotal(customer) < gift.MinSubtotal) return Status(400);
            customer.GiftId = gift.ProductId;
            return Results.Text("ok");
        }));

        app.MapGet(F + "Wishlist/AdvancedWishlist", (HttpContext c) => Customer(c, customer => J(WishlistDto(store, customer, QInt(c, "pictureSize")))));
        app.MapPost(F + "Wishlist/UpdateWishlist", (HttpContext c) => Customer(c, customer =>
        {
            Update(customer.Wishlist, Body<Dictionary<string, string>>(c) ?? new());
            return J(WishlistDto(store, customer, 0));
        }));
        app.MapPut(F + "Wishlist/AddItemsToCartFromWishlist", (HttpContext c) => Customer(c, customer =>
        {
            var body = Body<Dictionary<string, string>>(c) ?? new();
            var item = customer.Wishlist.FirstOrDefault(i => i.Id.ToString() == body.GetValueOrDefault("product_id"));
            if (item == null || store.ProductById(item.ProductId) is not { } product) return Status(404);
            var existing = customer.Cart.FirstOrDefault(i => i.ProductId == item.ProductId && Same(i.Attributes, item.Attributes));
            var errors = store.AttributeWarnings(product, item.Attributes).Concat(store.StockWarnings(product, item.Quantity + (existing?.Quantity ?? 0))).ToList();
            if (errors.Count > 0) return J(new AddProductToCartResponse { Success = false, Errors = errors, Model = CartDto(store, customer, 0) });
            customer.Wishlist.Remove(item);
            if (existing != null) existing.Quantity += item.Quantity; else customer.Cart.Add(item);
            return J(new AddProductToCartResponse { Success = true, Errors = new(), Model = CartDto(store, customer, 0) });
        }));
    }

    private static List<int> Ids(string value) => (value ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(v => int.TryParse(v.Trim(), out var id) ? id : 0).Where(id => id > 0).ToList();

    private static bool Same(Dictionary<int, List<int>> a, Dictionary<int, List<int>> b) =>
        a.Where(x => x.Value.Count > 0).OrderBy(x => x.Key).SelectMany(x => x.Value.OrderBy(v => v).Prepend(-x.Key))
            .SequenceEqual(b.Where(x => x.Value.Count > 0).OrderBy(x => x.Key).SelectMany(x => x.Value.OrderBy(v => v).Prepend(-x.Key)));

    /// <summary>Applies an update form: "itemquantity{id}" sets a quantity (0 removes), "removefromcart" names an item to remove.</summary>
    private static void Update(List<CartItem> items, Dictionary<string, string> form)
    {
        foreach (var (key, value) in form.Where(f => f.Key.StartsWith("itemquantity")))
            if (items.FirstOrDefault(i => i.Id.ToString() == key.Substring("itemquantity".Length)) is { } item && int.TryParse(value, out var quantity))
                item.Quantity = quantity;
        if (int.TryParse(form.GetValueOrDefault("removefromcart"), out var removed)) items.RemoveAll(i => i.Id == removed);
        items.RemoveAll(i => i.Quantity <= 0);
    }

    private static void SetCheckoutAttributes(Store store, Customer customer, Dictionary<string, string> form)
    {
        foreach (var attribute in store.CheckoutAttributes.Where(a => form.ContainsKey($"checkout_attribute_{a.Id}")))
            customer.CheckoutAttributes[attribute.Id] = Ids(form[$"checkout_attribute_{attribute.Id}"]).Where(id => attribute.Values.Any(v => v.Id == id)).ToList();
    }

    public static void MoveItems(Store store, Customer from, Customer to)
    {
        foreach (var (source, target) in new[] { (from.Cart, to.Cart), (from.Wishlist, to.Wishlist) })
        {
            foreach (var item in source)
                if (target.FirstOrDefault(i => i.ProductId == item.ProductId && Same(i.Attributes, item.Attributes)) is { } same) same.Quantity += item.Quantity;
                else target.Add(item);
            source.Clear();
        }
        to.Discounts = to.Discounts.Union(from.Discounts).ToList();
    }

    public static ShoppingCartItemModelDto ItemDto(Store store, CartItem item, int imageSize, bool wishlist)
    {
        var product = store.ProductById(item.ProductId);
        var unit = store.UnitPrice(product, item.Attributes);
        var old = product.OldPrice > product.Price ? product.OldPrice - product.Price + unit : 0;
        var dto = new ShoppingCartItemModelDto
        {
            Id = item.Id, Sku = product.Sku, Picture = Pictures.Of(store, product.SeName + "-1", imageSize), ProductId = product.Id, ProductName = product.Name, ProductSeName = product.SeName,
            UnitPrice = Store.Money(unit), UnitPriceValue = unit, OldPrice = old > 0 ? Store.Money(old) : null, OldPriceValue = old, SubTotal = Store.Money(unit * item.Quantity), SubtotalValue = unit * item.Quantity,
            SubtotalWithoutDiscountValue = unit * item.Quantity, Discount = null, ProductDiscountValue = old > 0 ? (old - unit) * item.Quantity : 0, Quantity = item.Quantity,
            AllowedQuantities = new(), AttributeInfo = store.AttributeInfo(product, item.Attributes), VisibleIndividually = true,
            Warnings = store.AttributeWarnings(product, item.Attributes).Concat(wishlist ? new List<string>() : store.StockWarnings(product, item.Quantity)).ToList()
        };
        if (old > 0) dto.CustomProperties["OldPrice"] = Store.Money(old * item.Quantity);
        return dto;
    }

    /// <summary>The cart, with the selected gift (if the subtotal reaches it) as a free item.</summary>
    public static List<ShoppingCartItemModelDto> CartItems(Store store, Customer customer, int imageSize)
    {
        var items = customer.Cart.Select(i => ItemDto(store, i, imageSize, false)).ToList();
        if (store.EligibleGift(customer, store.CartSubtotal(customer)) is { } gift && store.ProductById(gift.ProductId) is { } p)
            items.Add(new ShoppingCartItemModelDto
            {
                Id = GiftItemBase + p.Id, Sku = p.Sku, Picture = Pictures.Of(store, p.SeName + "-1", imageSize), ProductId = p.Id, ProductName = p.Name, ProductSeName = p.SeName,
                UnitPrice = Store.Money(0), SubTotal = Store.Money(0), Quantity = 1, AllowedQuantities = new(), AttributeInfo = "", VisibleIndividually = false, Warnings = new()
            });
        return items;
    }

    public static ShoppingCartModelDto CartDto(Store store, Customer customer, int imageSize) => new()
    {
        Items = CartItems(store, customer, imageSize), Warnings = new(), CustomProperties = { ["FreeShippingOver"] = store.FreeShippingOver },
        CheckoutAttributes = store.CheckoutAttributes.Where(_ => customer.Cart.Count > 0).Select(a => new CheckoutAttributeModelDto // an empty cart offers none
        {
            Id = a.Id, Name = a.Name, TextPrompt = a.TextPrompt ?? a.Name, IsRequired = a.Required, DefaultValue = "", AttributeControlType = ControlType.Checkboxes,
            Values = a.Values.Select(v => new CheckoutAttributeValueModelDto
            {
                Id = v.Id, Name = v.Name, ColorSquaresRgb = "", PriceAdjustment = v.PriceAdjustment == 0 ? "" : "+" + Store.Money(v.PriceAdjustment),
                IsPreSelected = customer.CheckoutAttributes.TryGetValue(a.Id, out var ids) ? ids.Contains(v.Id) : v.PreSelected
            }).ToList()
        }).ToList(),
        DiscountBox = new DiscountBoxModelDto
        {
            Display = true, IsApplied = customer.Discounts.Count > 0, Messages = new(),
            AppliedDiscountsWithCodes = store.Discounts.Where(d => customer.Discounts.Contains(d.Id)).Select(d => new DiscountInfoModelDto { Id = d.Id, CouponCode = d.Code }).ToList()
        }
    };

    private static ShoppingCartModelDto WishlistAsCart(Store store, Customer customer, int imageSize) =>
        new() { Items = customer.Wishlist.Select(i => ItemDto(store, i, imageSize, true)).ToList(), CheckoutAttributes = new(), Warnings = new(), DiscountBox = new DiscountBoxModelDto { AppliedDiscountsWithCodes = new(), Messages = new() } };

    private static WishlistModelDto WishlistDto(Store store, Customer customer, int imageSize)
    {
        var wishlist = new WishlistModelDto { Items = customer.Wishlist.Select(i => ItemDto(store, i, imageSize, true)).ToList(), Warnings = new() };
        wishlist.CustomProperties["WishlistUrl"] = store.Url($"wishlist/{customer.Guid}");
        return wishlist;
    }

    public static CoreOrderTotalsModelDto TotalsDto(Store store, Totals totals) => new()
    {
        SubTotal = Store.Money(totals.Subtotal), SubtotalValue = totals.Subtotal, Shipping = Store.Money(totals.Shipping), ShippingValue = totals.Shipping,
        Discount = totals.Discount > 0 ? "-" + Store.Money(totals.Discount) : null, DiscountValue = -totals.Discount,
        RedeemedRewardPoints = totals.RedeemedPoints, RedeemedRewardPointsAmount = totals.Redeemed > 0 ? "-" + Store.Money(totals.Redeemed) : null, RedeemedRewardPointsAmountValue = totals.Redeemed,
        WillEarnRewardPoints = totals.WillEarn, OrderTotal = Store.Money(totals.Total), OrderTotalValue = totals.Total, TermsOfServiceOnOrderConfirmPage = store.TermsOfServiceOnConfirm
    };
}
