// Stand-in for the shop's server: one-page checkout (addresses, shipping, pickup points and lockers, payment, confirm), orders, shipments, cancellation, re-order, payment page, return requests, countries.
using System;
using System.Text;
using static StoreServer.Api;

namespace StoreServer;

public static class RoutesCheckout
{
    private static readonly (int Id, string Name)[] ReturnReasons = { (1, "Produs defect"), (2, "Nu corespunde descrierii"), (3, "Nu mai doresc produsul"), (-1, "Alt motiv") };
    private static readonly (int Id, string Name)[] ReturnActions = { (1, "Înlocuire produs"), (2, "Voucher"), (3, "Rambursare în cont bancar") };
    private static readonly string[] Banks = { "Selectați banca", "Banca Transilvania", "BCR", "BRD", "ING Bank", "Raiffeisen Bank" };

    public static void Map(WebApplication app)
    {
        var store = app.Services.GetService(typeof(Store)) as Store;

        app.MapGet(F + "Checkout/CoreOnePageCheckout", (HttpContext c) => Registered(c, customer =>
        {
            if (customer.Cart.Count == 0) return Status(400);
            var model = Model(store, customer, QInt(c, "pictureSize"));
            model.CustomProperties["response"] = store.FreeShippingOver <= 0 ? 1 : Math.Min(1, Math.Round(store.CartSubtotal(customer) / store.FreeShippingOver, 2));
            return J(model);
        }));
        app.MapPost(F + "Checkout/CoreOpcSaveBilling", (HttpContext c) => Registered(c, customer =>
        {
            var request = Body<BaseModelDtoRequest<CoreSaveBillingModelDto>>(c);
            if (request?.Model == null) return Status(400);
            var checkout = customer.Checkout;
            checkout.BillToDifferent = request.Model.BillToDifferentAddress;
            checkout.Pickup = request.Model.PickupInStoreSelected;
            var id = int.TryParse(request.Form?.GetValueOrDefault("billing_address_id"), out var value) ? value : 0;
            var wrong = false;
            if (id > 0) { if (customer.Addresses.Any(a => a.Id == id)) checkout.BillingAddressId = id; else wrong = true; }
            else if (checkout.BillToDifferent || checkout.Pickup)
            {
                var address = Addresses.FromDto(store, request.Model.Billing, out var errors);
                if (errors.Count > 0) wrong = true;
                else { address.Id = store.NewId(); customer.Addresses.Add(address); checkout.BillingAddressId = address.Id; }
            }
            return J(new NextStepResponse<CoreOnePageCheckoutModelDto> { WrongBillingAddress = wrong, GotoSection = "confirm_order", UpdateSectionModel = new() { Name = "billing", Model = Model(store, customer, 0) } });
        }));
        app.MapPost(F + "Checkout/CoreOpcSaveShipping", (HttpContext c) => Registered(c, customer =>
        {
            var request = Body<BaseModelDtoRequest<CoreSaveShippingModelDto>>(c);
            var id = int.TryParse(request?.Form?.GetValueOrDefault("shipping_address_id"), out var value) ? value : 0;
            if (id > 0 && customer.Addresses.All(a => a.Id != id)) return Status(404);
            if (id <= 0)
            {
                var address = Addresses.FromDto(store, request?.Model?.NewAddress, out var errors);
                if (errors.Count > 0) return J(errors, 400);
                address.Id = id = store.NewId();
                customer.Addresses.Add(address);
            }
            customer.Checkout.ShippingAddressId = id;
            customer.Checkout.Pickup = request?.Form?.GetValueOrDefault("PickupInStore") == "True";
            return J(Step(store, customer, "shipping"));
        }));
        app.MapPost(F + "Checkout/CoreOpcSaveShippingMethod", (HttpContext c) => Registered(c, customer =>
        {
            var form = Body<Dictionary<string, string>>(c) ?? new();
            var checkout = customer.Checkout;
            if (form.GetValueOrDefault("PickupInStore") == "True")
            {
                var parts = (form.GetValueOrDefault("pickup-points-id") ?? "").Split("___");
                var point = store.PickupPoints.FirstOrDefault(p => p.Id == parts[0] && p.Provider == parts.ElementAtOrDefault(1));
                var locker = int.TryParse(parts[0], out var lockerId) ? store.LockerById(lockerId) : null;
                var lockers = store.PickupPoints.FirstOrDefault(p => p.Provider == parts.ElementAtOrDefault(1) && p.Description.Contains("locker", StringComparison.OrdinalIgnoreCase));
                if (point == null && (locker == null || lockers == null)) return Status(400);
                checkout.Pickup = true;
                checkout.PickupPointId = point?.Id ?? lockers.Id;
                checkout.LockerId = point == null ? locker.Id : checkout.LockerId;
            }
            else
            {
                var parts = (Q(c, "shippingOption") ?? "").Split("___");
                if (store.ShippingMethods.FirstOrDefault(m => m.SystemName == parts.ElementAtOrDefault(1)) is not { } method) return Status(400);
                checkout.Pickup = false;
                checkout.ShippingMethod = method.SystemName;
            }
            return J(Step(store, customer, "shipping_method"));
        }));
        app.MapPost(F + "Checkout/CoreOpcSavePaymentMethod", (HttpContext c) => Registered(c, customer =>
        {
            if (store.PaymentMethods.FirstOrDefault(p => p.SystemName == Q(c, "paymentMethod")) is not { } method) return Status(400);
            customer.Checkout.PaymentMethod = method.SystemName;
            customer.Checkout.UseRewardPoints = Body<CheckoutPaymentMethodModelDto>(c)?.UseRewardPoints ?? false;
            return J(Step(store, customer, "payment_method"));
        }));
        app.MapGet(F + "Checkout/OpcConfirmOrder", (HttpContext c) => Registered(c, customer =>
        {
            var warnings = Warnings(store, customer, out var billing, out var shipping, out var payment);
            if (warnings.Count > 0)
                return J(new NextStepResponse<CheckoutConfirmModelDto>
                {
                    GotoSection = "confirm_order", UpdateSectionModel = new() { Name = "confirm_order", Model = new CheckoutConfirmModelDto { Warnings = warnings, MinOrderTotalWarning = "", TermsOfServiceOnOrderConfirmPage = store.TermsOfServiceOnConfirm } }
                });
            var pickup = customer.Checkout.Pickup ? store.PickupPoints.First(p => p.Id == customer.Checkout.PickupPointId) : null;
            var pickupName = pickup == null ? null : customer.Checkout.LockerId > 0 && pickup.Description.Contains("locker", StringComparison.OrdinalIgnoreCase) ? store.LockerById(customer.Checkout.LockerId)?.Name : pickup.Name;
            var items = customer.Cart.ToList();
            if (store.EligibleGift(customer, store.CartSubtotal(customer)) is { } gift) items.Add(new CartItem { Id = store.NewId(), ProductId = gift.ProductId, Quantity = 1, Attributes = null });
            var order = PlaceOrder(store, customer, items, billing, shipping, payment.SystemName, pickupName);
            customer.Cart.Clear(); customer.Discounts.Clear(); customer.CheckoutAttributes.Clear(); customer.GiftId = 0; customer.Checkout.UseRewardPoints = false;
            if (!payment.Redirect) return Status(204);
            c.Response.Headers.Location = store.Url(F + "Checkout/OpcCompleteRedirectionPayment");
            return Status(302);
        }));
        app.MapGet(F + "Checkout/Completed", (HttpContext c) => Registered(c, customer =>
            store.Orders.Where(o => o.CustomerId == customer.Id).OrderByDescending(o => o.CreatedOn).FirstOrDefault() is { } order
                ? J(new CompletedResponse { RedirectToMethod = "Completed", Id = order.Id, Model = new CheckoutCompletedModelDto { OrderId = order.Id, CustomOrderNumber = order.Number } })
                : Status(404)));
        app.MapPost(F + "Checkout/OpcCompleteRedirectionPayment", (HttpContext c) => Registered(c, customer =>
            store.Orders.Where(o => o.CustomerId == customer.Id).OrderByDescending(o => o.CreatedOn).FirstOrDefault() is { Paid: false } order && Redirects(store, order)
                ? PaymentForm(store, order) : Status(400)));

        app.MapGet(F + "Oney/CheckoutInstallments", (HttpContext c) => Registered(c, customer => Installments(store, customer) is { } model ? J(model) : Status(400)));
        app.MapPost(F + "Oney/SelectInstallment", (HttpContext c) => Registered(c, customer =>
        {
            if (Installments(store, customer) is not { } model || model.Installments.All(i => i.Id != Q(c, "installmentId"))) return Status(400);
            customer.Checkout.InstallmentId = Q(c, "installmentId");
            return J(model with { SelectedInstallmentId = customer.Checkout.InstallmentId });
        }));

        app.MapGet(F + "Checkout/GetCitiesByStateProvinceIdForLockers", (HttpContext c) => Customer(c, _ =>
        {
            var cities = store.Countries.SelectMany(x => x.States).FirstOrDefault(s => s.Id.ToString() == Q(c, "stateProvinceId"))?.Cities.Where(x => x.Lockers.Count > 0).ToList() ?? new();
            return J(Select(Q(c, "addSelectCityItem") == "True", "Selectați orașul", cities.Select(x => (x.Id, x.Name))));
        }));
        app.MapPost(F + "Checkout/GetLockers", (HttpContext c) => Customer(c, customer =>
        {
            var request = Body<ChooseLockerModelDto>(c) ?? new ChooseLockerModelDto();
            var state = store.Countries.SelectMany(x => x.States).FirstOrDefault(s => s.Id == request.CountyId);
            if (state == null) return J(new ChooseLockerResultModelDto { Errors = new List<string> { "Selectați județul" }, Lockers = new List<LockerModelDto>() });
            var lockers = state.Cities.Where(x => request.CityId is null or 0 || x.Id == request.CityId).SelectMany(x => x.Lockers);
            return J(new ChooseLockerResultModelDto { Errors = new List<string>(), Lockers = lockers.Select(l => LockerDto(l, customer.Checkout.LockerId == l.Id)).ToList() });
        }));
        app.MapPost(F + "Checkout/SaveLocker", (HttpContext c) => Registered(c, customer =>
        {
            var locker = store.LockerById(QInt(c, "lockerId"));
            var point = store.PickupPoints.FirstOrDefault(p => p.Description.Contains("locker", StringComparison.OrdinalIgnoreCase));
            if (locker == null || point == null) return Status(404);
            customer.Checkout.LockerId = locker.Id; customer.Checkout.Pickup = true; customer.Checkout.PickupPointId = point.Id;
            return J(new ChooseLockerResultModelDto { Errors = new List<string>(), Lockers = new List<LockerModelDto> { LockerDto(locker, true) } });
        }));

        app.MapGet(F + "Country/GetStatesByCountryId/{countryId:int}", (HttpContext c, int countryId) => Customer(c, _ =>
            store.Countries.FirstOrDefault(x => x.Id == countryId) is { } country ? J(Select(Q(c, "addSelectStateItem") == "True", "Selectați județul", country.States.Select(s => (s.Id, s.Name)))) : Status(404)));
        app.MapGet(F + "Country/GetCitiesByStateProvinceId/{stateId:int}/{addSelect}/{resultsOnly}", (HttpContext c, int stateId, string addSelect) => Customer(c, _ =>
            store.Countries.SelectMany(x => x.States).FirstOrDefault(s => s.Id == stateId) is { } state ? J(Select(addSelect == "True", "Selectați localitatea", state.Cities.Select(x => (x.Id, x.Name)))) : Status(404)));
        app.MapGet(F + "Country/GetStreetsByCityId/{cityId:int}/{addSelect}/{resultsOnly}", (HttpContext c, int cityId, string addSelect) => Customer(c, _ =>
            store.CityById(cityId) is { } city ? J(Select(addSelect == "True", "Selectați strada", city.Streets.Select(s => (s.Id, s.Name)))) : Status(404)));
        app.MapGet(F + "Country/GetZipPostalCodeByStreetId/{streetId:int}/{number}", (HttpContext c, int streetId, string number) => Customer(c, _ =>
            store.Countries.SelectMany(x => x.States).SelectMany(s => s.Cities).SelectMany(x => x.Streets).FirstOrDefault(s => s.Id == streetId) is { } street
                ? J(new List<ZipPostalCodeModelDto> { new() { Number = street.Numbers.FirstOrDefault(r => int.TryParse(new string(number.TakeWhile(char.IsDigit).ToArray()), out var n) && r.From <= n && n <= r.To)?.Zip ?? street.Zip } })
                : Status(404)));

        app.MapGet(F + "Order/CustomerOrders", (HttpContext c) => Registered(c, customer => J(new CustomerOrdersResponse
        {
            Orders = store.Orders.Where(o => o.CustomerId == customer.Id).OrderByDescending(o => o.CreatedOn).Select(o => new OrderDto
            {
                Id = o.Id, CustomOrderNumber = o.Number, CreatedOn = o.CreatedOn, OrderStatus = Store.OrderStatusText(o.Status), OrderStatusEnum = o.Status,
                OrderTotal = Store.Money(o.Total), OrderTotalValue = o.Total, IsReturnRequestAllowed = Returnable(o)
            }).ToList()
        })));
        app.MapGet(F + "Order/Details/{orderId:int}", (HttpContext c, int orderId) => Registered(c, customer =>
            Own(store, customer, orderId) is { } order ? J(DetailsDto(store, order)) : Status(404)));
        app.MapGet(F + "Sundries/GetShipmentDetails", (HttpContext c) => Registered(c, customer =>
            Own(store, customer, QInt(c, "orderId")) is not { } order ? Status(404) : J(new ShipmentTrackerDto
            {
                ShipmentDetails = order.Shipments.Select(s => (ShipmentDetailsDto)new ShipmentDetailsDto
                {
                    Id = s.Id, TrackingNumber = s.TrackingNumber, TrackingNumberUrl = store.Url($"tracking/{s.TrackingNumber}"), ShippedDate = s.ShippedDate, DeliveryDate = s.DeliveryDate,
                    ShipmentEvents = Events(order, s),
                    Items = order.Lines.Select(l => new ShipmentItemDto { Id = l.Id, Sku = l.Sku, ProductId = l.ProductId, ProductName = l.Name, ProductSeName = store.ProductById(l.ProductId)?.SeName ?? "", AttributeInfo = l.AttributeInfo, QuantityOrdered = l.Quantity, QuantityShipped = s.ShippedDate == null ? 0 : l.Quantity }).ToList()
                }).ToList()
            })));
        app.MapGet(F + "Order/ReOrder/{orderId:int}", (HttpContext c, int orderId) => Registered(c, customer =>
        {
            if (Own(store, customer, orderId) is not { } order) return Status(404);
            foreach (var line in order.Lines.Where(l => l.UnitPrice > 0 && store.ProductById(l.ProductId) is { Stock: > 0 }))
                if (customer.Cart.FirstOrDefault(i => i.ProductId == line.ProductId) is { } item) item.Quantity += line.Quantity;
                else customer.Cart.Add(new CartItem { Id = store.NewId(), ProductId = line.ProductId, Quantity = line.Quantity, Attributes = new(line.Attributes) });
            return J(order.Id.ToString());
        }));
        app.MapGet(F + "Order/RePostPayment/{orderId:int}", (HttpContext c, int orderId) => Registered(c, customer =>
            Own(store, customer, orderId) is { Paid: false, Status: not OrderStatus.Cancelled } order && Redirects(store, order) ? PaymentForm(store, order) : Status(400)));
        app.MapPost(F + "Order/CancelOrder", (HttpContext c) => Registered(c, customer =>
        {
            if (Own(store, customer, QInt(c, "orderId")) is not { } order) return Status(404);
            if (order.Status != OrderStatus.Pending || order.Shipments.Any(s => s.ShippedDate != null)) return Status(400);
            order.Status = OrderStatus.Cancelled; order.CancelReason = Q(c, "reason") ?? "";
            foreach (var line in order.Lines) if (store.ProductById(line.ProductId) is { } product) product.Stock += line.Quantity;
            return J("Comanda a fost anulată");
        }));
        app.MapGet(F + "Order/DownloadInvoice/{orderId:int}", (HttpContext c, int orderId) => Registered(c, customer =>
            Own(store, customer, orderId) is { } order
                ? Results.File(Encoding.UTF8.GetBytes($"Factura comenzii {order.Number} din {order.CreatedOn:dd.MM.yyyy}\n{string.Join("\n", order.Lines.Select(l => $"{l.Name} x{l.Quantity} {Store.Money(l.UnitPrice * l.Quantity)}"))}\nTotal: {Store.Money(order.Total)}\n"), "text/plain", $"Invoice-{orderId}.txt")
                : Status(404)));

        app.MapGet(F + "GuestReturnRequest/FindOrder", (HttpContext c) => Customer(c, _ =>
            J(new FindOrderModelDto { CustomOrderNumber = "", CustomerEmail = "", CustomerPhoneNumber = "", FindOrderUsingEmail = true, FindOrderUsingPhoneNumber = true })));
        app.MapPost(F + "GuestReturnRequest/FindOrder", (HttpContext c) => Customer(c, customer =>
        {
            var request = Body<FindOrderModelDto>(c) ?? new FindOrderModelDto();
            var order = store.Orders.FirstOrDefault(o => o.Number == request.CustomOrderNumber?.Trim() && (
                !string.IsNullOrWhiteSpace(request.CustomerEmail) && string.Equals(request.CustomerEmail.Trim(), store.Customers.FirstOrDefault(x => x.Id == o.CustomerId)?.Email ?? o.Billing?.Email, StringComparison.OrdinalIgnoreCase)
                || !string.IsNullOrWhiteSpace(request.CustomerPhoneNumber) && request.CustomerPhoneNumber.Trim() == o.Billing?.Phone));
            if (order == null) return Status(404);
            if (!Returnable(order)) return Status(400);
            customer.FoundOrders.Add(order.Id);
            return J(ReturnModel(store, order));
        }));
        app.MapGet(F + "GuestReturnRequest/ReturnRequest", (HttpContext c) => Customer(c, customer =>
            Returning(store, customer, QInt(c, "orderId")) is { } order ? (Returnable(order) ? J(ReturnModel(store, order)) : Status(400)) : Status(404)));
        app.MapPost(F + "GuestReturnRequest/ReturnRequest", (HttpContext c) => Customer(c, customer =>
        {
            if (Returning(store, customer, QInt(c, "orderId")) is not { } order) return Status(404);
            var model = Body<ReturnRequestModelDto>(c) ?? new ReturnRequestModelDto();
            var quantities = order.Lines.ToDictionary(l => l.Id, l => model.CustomProperties.TryGetValue($"quantity{l.Id}", out var q) && int.TryParse(q?.ToString(), out var n) ? n : 0);
            var returned = store.ReturnRequests.Where(r => r.OrderId == order.Id).SelectMany(r => r.Quantities).GroupBy(x => x.Key).ToDictionary(g => g.Key, g => g.Sum(x => x.Value));
            var error = !Returnable(order) ? "Comanda nu mai poate fi returnată"
                : quantities.Values.All(q => q <= 0) ? "Selectați produsele de returnat"
                : order.Lines.Any(l => quantities[l.Id] < 0 || quantities[l.Id] + returned.GetValueOrDefault(l.Id) > l.Quantity) ? "Cantitatea depășește cantitatea comandată"
                : ReturnReasons.All(r => r.Id != model.ReturnRequestReasonId) || model.ReturnRequestReasonId == -1 && string.IsNullOrWhiteSpace(model.ReturnRequestReason) ? "Alegeți motivul returului"
                : ReturnActions.All(a => a.Id != model.ReturnRequestActionId) ? "Alegeți acțiunea dorită"
                : model.ReturnRequestActionId == 3 && (Array.IndexOf(Banks, model.Bank) <= 0 || string.IsNullOrWhiteSpace(model.BankAccount)) ? "Completați banca și contul IBAN" : null;
            if (error != null) return Results.Text(error);
            store.ReturnRequests.Add(new ReturnRequest
            {
                Id = store.NewId(), OrderId = order.Id, Quantities = quantities.Where(q => q.Value > 0).ToDictionary(q => q.Key, q => q.Value), CreatedOn = DateTime.UtcNow, Comments = model.Comments,
                Reason = model.ReturnRequestReasonId == -1 ? model.ReturnRequestReason : ReturnReasons.First(r => r.Id == model.ReturnRequestReasonId).Name, Action = ReturnActions.First(a => a.Id == model.ReturnRequestActionId).Name
            });
            return Results.Ok();
        }));
    }

    /// <summary>The Oney plans (3 or 4 instalments) for the cart's total, when it lies within Oney's thresholds.</summary>
    private static PublicPaymentModelDto Installments(Store store, Customer customer)
    {
        var total = store.ComputeTotals(customer).Total;
        if (customer.Cart.Count == 0 || total < store.OneyMin || total > store.OneyMax) return null;
        var plans = new[] { 3, 4 }.Select(n => (Id: $"{n}x", Plan: Oney.Plan(total, n))).ToList();
        return new PublicPaymentModelDto
        {
            SelectedInstallmentId = plans.Any(p => p.Id == customer.Checkout.InstallmentId) ? customer.Checkout.InstallmentId : plans[0].Id,
            Installments = plans.Select(p => new InstalmentModelDto
            {
                Id = p.Id, TotalCost = p.Plan.TotalCost, InstallmentValues = p.Plan.RemainingInstallmentPayments.Prepend(p.Plan.DownPayment).Select(v => v.ToString("0.00", Store.Ro)).ToList()
            }).ToList()
        };
    }

    private static List<StateProvinceModelDto> Select(bool addSelect, string prompt, IEnumerable<(int Id, string Name)> items) =>
        (addSelect ? items.Prepend((Id: 0, Name: prompt)) : items).Select(x => new StateProvinceModelDto { Id = x.Id, Name = x.Name }).ToList();

    private static LockerModelDto LockerDto(Locker l, bool selected) => new() { Id = l.Id, Name = l.Name, ShortAddress = l.Address, Latitude = l.Lat, Longitude = l.Lng, Selected = selected };

    private static Order Own(Store store, Customer customer, int orderId) => store.Orders.FirstOrDefault(o => o.Id == orderId && o.CustomerId == customer.Id);

    private static Order Returning(Store store, Customer customer, int orderId) => store.Orders.FirstOrDefault(o => o.Id == orderId && (o.CustomerId == customer.Id || customer.FoundOrders.Contains(o.Id)));

    private static bool Returnable(Order order) => order.Status == OrderStatus.Complete && order.CreatedOn > DateTime.UtcNow.AddDays(-30);

    private static bool Redirects(Store store, Order order) => store.PaymentMethods.FirstOrDefault(p => p.SystemName == order.PaymentMethod)?.Redirect ?? false;

    /// <summary>The billing stand-in's form: its action is this server's payment page, which always answers unpaid.</summary>
    public static IResult PaymentForm(Store store, Order order) => Results.Content(
        $"<html><body><p>Comanda #{order.Number}: {Store.Money(order.Total)}</p><form id=\"payment\" method=\"post\" action=\"{store.Url($"billing/pay/{order.Id}")}\"><input type=\"hidden\" name=\"order\" value=\"{order.Id}\"/><button type=\"submit\">Plătește</button></form></body></html>",
        "text/html");

    /// <summary>Problems that stop the order from being placed; also resolves the addresses and the payment method.</summary>
    private static List<string> Warnings(Store store, Customer customer, out Address billing, out Address shipping, out PaymentMethod payment)
    {
        var checkout = customer.Checkout;
        var warnings = customer.Cart.Count == 0 ? new List<string> { "Coșul de cumpărături este gol" } : new List<string>();
        warnings.AddRange(customer.Cart.SelectMany(i => store.AttributeWarnings(store.ProductById(i.ProductId), i.Attributes).Concat(store.StockWarnings(store.ProductById(i.ProductId), i.Quantity))));
        shipping = checkout.Pickup ? null : customer.Addresses.FirstOrDefault(a => a.Id == checkout.ShippingAddressId);
        billing = checkout.BillToDifferent || checkout.Pickup ? customer.Addresses.FirstOrDefault(a => a.Id == checkout.BillingAddressId) : shipping;
        payment = store.PaymentMethods.FirstOrDefault(p => p.SystemName == checkout.PaymentMethod);
        if (!checkout.Pickup && !store.IsDeliverable(shipping)) warnings.Add("Adresa de livrare nu este validă");
        if (!store.IsDeliverable(billing)) warnings.Add("Adresa de facturare nu este validă");
        if (!checkout.Pickup && store.ShippingMethods.All(m => m.SystemName != checkout.ShippingMethod)) warnings.Add("Alegeți metoda de livrare");
        if (checkout.Pickup && (store.PickupPoints.FirstOrDefault(p => p.Id == checkout.PickupPointId) is not { } point || point.Description.Contains("locker", StringComparison.OrdinalIgnoreCase) && store.LockerById(checkout.LockerId) == null))
            warnings.Add("Alegeți punctul de ridicare");
        if (payment == null) warnings.Add("Alegeți metoda de plată");
        return warnings;
    }

    /// <summary>Turns items into an order with the customer's current totals; takes the stock and the reward points.</summary>
    public static Order PlaceOrder(Store store, Customer customer, IEnumerable<CartItem> items, Address billing, Address shipping, string paymentMethod, string pickupPoint)
    {
        var totals = items.All(i => customer.Cart.Contains(i) || i.Attributes == null) ? store.ComputeTotals(customer) : null;
        var lines = items.Select(i =>
        {
            var product = store.ProductById(i.ProductId);
            var free = i.Attributes == null;
            return new OrderLine
            {
                Id = store.NewId(), ProductId = product.Id, Name = product.Name, Sku = product.Sku, Quantity = i.Quantity, Attributes = i.Attributes ?? new(),
                UnitPrice = free ? 0 : store.UnitPrice(product, i.Attributes), AttributeInfo = free ? "Cadou" : store.AttributeInfo(product, i.Attributes)
            };
        }).ToList();
        var subtotal = lines.Sum(l => l.UnitPrice * l.Quantity);
        var id = store.NewId();
        var order = new Order
        {
            Id = id, Number = id.ToString(), CustomerId = customer.Id, CreatedOn = DateTime.UtcNow, Status = OrderStatus.Pending, PaymentMethod = paymentMethod, Lines = lines,
            ShippingMethod = pickupPoint != null ? "Ridicare personală" : store.ShippingMethods.FirstOrDefault(m => m.SystemName == customer.Checkout.ShippingMethod)?.Name ?? "",
            Pickup = pickupPoint != null, PickupPoint = pickupPoint, Billing = billing, Shipping = shipping,
            Subtotal = totals?.Subtotal ?? subtotal, ShippingCost = totals?.Shipping ?? 0, Discount = totals?.Discount ?? 0, RedeemedPoints = totals?.RedeemedPoints ?? 0,
            RedeemedAmount = totals?.Redeemed ?? 0, Total = totals?.Total ?? subtotal
        };
        order.Shipments.Add(new Shipment { Id = store.NewId(), TrackingNumber = $"AWB{order.Id}" });
        foreach (var line in lines) if (store.ProductById(line.ProductId) is { } product) product.Stock = Math.Max(0, product.Stock - line.Quantity);
        if (order.RedeemedPoints > 0) AddPoints(store, customer, -order.RedeemedPoints, $"Puncte folosite pentru comanda #{order.Number}");
        if (totals?.WillEarn > 0) AddPoints(store, customer, totals.WillEarn, $"Puncte câștigate pentru comanda #{order.Number}");
        store.Orders.Add(order);
        return order;
    }

    private static void AddPoints(Store store, Customer customer, int points, string message) => customer.RewardPoints.Add(new PointsEntry
    {
        Id = store.NewId(), Points = points, Balance = customer.PointsBalance + points, Message = message, CreatedOn = DateTime.UtcNow, EndDate = points > 0 ? DateTime.UtcNow.AddYears(1) : null
    });

    private static Dictionary<CoreDomain.ShipmentStatusType, IList<ShipmentStatusEventDto>> Events(Order order, Shipment s)
    {
        var events = new Dictionary<CoreDomain.ShipmentStatusType, IList<ShipmentStatusEventDto>>
        {
            [CoreDomain.ShipmentStatusType.OrderPlaced] = new List<ShipmentStatusEventDto> { new() { EventName = "Comandă plasată", Location = "Online", CountryCode = "RO", Date = order.CreatedOn } }
        };
        if (s.ShippedDate != null)
        {
            events[CoreDomain.ShipmentStatusType.PickedUp] = new List<ShipmentStatusEventDto> { new() { EventName = "Preluat de curier", Location = "Depozit", CountryCode = "RO", Date = s.ShippedDate } };
            events[CoreDomain.ShipmentStatusType.Transit] = new List<ShipmentStatusEventDto> { new() { EventName = "În tranzit", Location = "Hub", CountryCode = "RO", Date = s.ShippedDate.Value.AddHours(6) } };
        }
        if (s.DeliveryDate != null)
            events[CoreDomain.ShipmentStatusType.Delivered] = new List<ShipmentStatusEventDto> { new() { EventName = "Livrat", Location = order.Shipping?.City ?? order.PickupPoint ?? "", CountryCode = "RO", Date = s.DeliveryDate } };
        if (order.Status == OrderStatus.Cancelled)
            events[CoreDomain.ShipmentStatusType.Canceled] = new List<ShipmentStatusEventDto> { new() { EventName = "Anulată", Location = "Online", CountryCode = "RO", Date = order.CreatedOn } };
        return events;
    }

    private static OrderDetailsDto DetailsDto(Store store, Order o)
    {
        var payment = store.PaymentMethods.FirstOrDefault(p => p.SystemName == o.PaymentMethod);
        return new OrderDetailsDto
        {
            Id = o.Id, CustomOrderNumber = o.Number, CreatedOn = o.CreatedOn, OrderStatus = Store.OrderStatusText(o.Status), OrderStatusEnum = o.Status, IsReOrderAllowed = true,
            IsReturnRequestAllowed = Returnable(o), CanRePostProcessPayment = !o.Paid && o.Status != OrderStatus.Cancelled && (payment?.Redirect ?? false), CanDownloadInvoice = o.Status != OrderStatus.Cancelled,
            ShowCancelButton = o.Status == OrderStatus.Pending && o.Shipments.All(s => s.ShippedDate == null), PaymentMethod = payment?.Name ?? o.PaymentMethod,
            PaymentMethodStatus = o.Paid ? "achitată" : "în așteptare", ShippingMethod = o.Pickup ? $"{o.ShippingMethod}: {o.PickupPoint}" : o.ShippingMethod, PickupInStore = o.Pickup,
            BillingAddress = o.Billing == null ? null : Addresses.Dto(store, o.Billing), ShippingAddress = o.Shipping == null ? null : Addresses.Dto(store, o.Shipping),
            OrderSubtotal = Store.Money(o.Subtotal), OrderSubtotalValue = o.Subtotal, OrderShipping = Store.Money(o.ShippingCost), OrderShippingValue = o.ShippingCost,
            OrderTotalDiscount = o.Discount > 0 ? "-" + Store.Money(o.Discount) : null, OrderTotalDiscountValue = -o.Discount, RedeemedRewardPoints = o.RedeemedPoints,
            RedeemedRewardPointsAmount = o.RedeemedAmount > 0 ? "-" + Store.Money(o.RedeemedAmount) : null, RedeemedRewardPointsAmountValue = o.RedeemedAmount,
            OrderTotal = Store.Money(o.Total), OrderTotalValue = o.Total,
            Items = o.Lines.Select(l => new OrderItemDto
            {
                Id = l.Id, Sku = l.Sku, ProductId = l.ProductId, ProductName = l.Name, ProductSeName = store.ProductById(l.ProductId)?.SeName ?? "", UnitPrice = Store.Money(l.UnitPrice), UnitPriceValue = l.UnitPrice,
                Quantity = l.Quantity, SubTotal = Store.Money(l.UnitPrice * l.Quantity), SubTotalValue = l.UnitPrice * l.Quantity, AttributeInfo = l.AttributeInfo
            }).ToList()
        };
    }

    private static ReturnRequestModelDto ReturnModel(Store store, Order o) => new()
    {
        UseShippingAddress = true, EnableShipping = true, ReturnRequestReason = "", Comments = "", Bank = Banks[0], BankAccount = "", BankRequiredForReturnRequestActionIds = new List<int> { 3 },
        OrderDetails = new OrderDetailsModelDto
        {
            Id = o.Id, CustomOrderNumber = o.Number, OrderTotal = Store.Money(o.Total), OrderStatusEnum = o.Status, OrderStatus = Store.OrderStatusText(o.Status), PaymentStatus = o.Paid ? "achitată" : "în așteptare",
            ShippingStatus = o.Shipments.Any(s => s.DeliveryDate != null) ? "Livrată" : "Nelivrată", CreatedOn = o.CreatedOn, PickupInStore = o.Pickup,
            BillingAddress = o.Billing == null ? null : Addresses.Dto(store, o.Billing), ShippingAddress = o.Shipping == null ? null : Addresses.Dto(store, o.Shipping), PickupAddress = null
        },
        OrderItems = o.Lines.Where(l => l.UnitPrice > 0).Select(l => new OrderItemModelDto
        {
            Id = l.Id, ProductId = l.ProductId, ProductName = l.Name, ProductSeName = store.ProductById(l.ProductId)?.SeName ?? "", AttributeInfo = l.AttributeInfo, UnitPrice = Store.Money(l.UnitPrice), Quantity = l.Quantity
        }).ToList(),
        AvailableReturnReasons = ReturnReasons.Select(r => new ReturnRequestReasonModelDto { Id = r.Id, Name = r.Name }).ToList(),
        AvailableReturnActions = ReturnActions.Select(a => new ReturnRequestActionModelDto { Id = a.Id, Name = a.Name }).ToList(),
        AvailableBanks = Banks.Select((b, i) => new SelectListItemDto { Text = b, Value = i.ToString() }).ToList(),
        PickupAddress = Addresses.Dto(store, o.Shipping ?? o.Billing ?? new Address())
    };

    private static NextStepResponse<CoreOnePageCheckoutModelDto> Step(Store store, Customer customer, string section) =>
        new() { GotoSection = "confirm_order", UpdateSectionModel = new() { Name = section, Model = Model(store, customer, 0) } };

    /// <summary>The whole one-page checkout from the customer's cart and checkout choices (defaults: first address, first shipping and payment method).</summary>
    private static CoreOnePageCheckoutModelDto Model(Store store, Customer customer, int imageSize)
    {
        var checkout = customer.Checkout;
        if (customer.Addresses.All(a => a.Id != checkout.ShippingAddressId)) checkout.ShippingAddressId = customer.Addresses.FirstOrDefault()?.Id ?? 0;
        if (customer.Addresses.All(a => a.Id != checkout.BillingAddressId)) checkout.BillingAddressId = checkout.ShippingAddressId;
        checkout.ShippingMethod ??= store.ShippingMethods.FirstOrDefault()?.SystemName;
        checkout.PaymentMethod ??= store.PaymentMethods.FirstOrDefault()?.SystemName;
        var totals = store.ComputeTotals(customer);
        var template = Addresses.Dto(store, new Address { FirstName = customer.FirstName, LastName = customer.LastName, Email = customer.Email, Phone = customer.Phone }) with { Id = 0 };
        List<SelectListItemDto> List(int selected) => customer.Addresses.Select(a => new SelectListItemDto { Text = Addresses.Text(store, a), Value = a.Id.ToString(), Selected = a.Id == selected }).ToList();
        var model = new CoreOnePageCheckoutModelDto
        {
            BillingAddress = new CoreCheckoutBillingAddressModelDto { BillingAddressId = checkout.BillingAddressId, Address = template, AvailableAddresses = List(checkout.BillToDifferent || checkout.Pickup ? checkout.BillingAddressId : 0) },
            ShippingAddress = new CoreCheckoutShippingAddressModelDto
            {
                ShippingRequired = true, BillToDifferentAddress = checkout.BillToDifferent, AllowPickupInStore = store.PickupPoints.Count > 0, PickupInStoreSelected = checkout.Pickup,
                PickupPointId = checkout.Pickup ? (checkout.LockerId > 0 && store.PickupPoints.FirstOrDefault(p => p.Id == checkout.PickupPointId)?.Description.Contains("locker", StringComparison.OrdinalIgnoreCase) == true ? checkout.LockerId.ToString() : checkout.PickupPointId) : null,
                ShippingAddressId = checkout.ShippingAddressId, Warnings = new List<string>(), Address = template, AvailableAddresses = List(checkout.ShippingAddressId),
                AvailablePickupPoints = store.PickupPoints.Select(p =>
                {
                    var locker = p.Description.Contains("locker", StringComparison.OrdinalIgnoreCase) ? store.LockerById(checkout.LockerId) : null;
                    return new PickupPointDto
                    {
                        Id = locker?.Id.ToString() ?? p.Id, Name = locker?.Name ?? p.Name, Description = p.Description, ProviderSystemName = p.Provider, PickupFee = Store.Money(p.Fee), PickupFeeValue = p.Fee,
                        IsSelected = checkout.Pickup && checkout.PickupPointId == p.Id
                    };
                }).ToList()
            },
            SelectShippingMethod = new CoreSelectShippingMethodModelDto
            {
                ShippingMethodName = store.ShippingMethods.FirstOrDefault(m => m.SystemName == checkout.ShippingMethod)?.Name, ShippingMethodSystemName = checkout.ShippingMethod,
                AvailableShippingMethods = store.ShippingMethods.Select(m =>
                {
                    var rate = totals.Subtotal >= store.FreeShippingOver ? 0 : m.Rate;
                    return new CoreShippingMethodModelDto { ShippingRateComputationMethodSystemName = m.SystemName, Name = m.Name, Description = m.Description ?? "", Fee = Store.Money(rate), FeeValue = rate, Rate = rate, Selected = !checkout.Pickup && m.SystemName == checkout.ShippingMethod };
                }).ToList()
            },
            SelectPaymentMethod = new CoreSelectPaymentMethodModelDto
            {
                DisplayRewardPoints = customer.PointsBalance > 0, RewardPointsBalance = customer.PointsBalance, RewardPointsAmount = Store.Money(customer.PointsBalance * store.PointValue),
                RewardPointsEnoughToPayForOrder = customer.PointsBalance * store.PointValue >= totals.Total + totals.Redeemed, UseRewardPoints = checkout.UseRewardPoints, PaymentMethod = checkout.PaymentMethod,
                AvailablePaymentMethods = store.PaymentMethods.Select(p => new CorePaymentMethodModelDto
                {
                    PaymentMethodSystemName = p.SystemName, Name = p.Name, Description = p.Description ?? "", Fee = p.Fee > 0 ? Store.Money(p.Fee) : "", Selected = p.SystemName == checkout.PaymentMethod, LogoUrl = store.Picture(p.SystemName)
                }).ToList()
            },
            Confirm = new CoreCheckoutConfirmModelDto
            {
                ShowOrderSummary = true, OnePageCheckoutEnabled = true, ShowProductImages = true, ShowSku = true, Items = RoutesCart.CartItems(store, customer, imageSize),
                CheckoutAttributes = new List<CheckoutAttributeModelDto>(), Warnings = new List<string>(), Totals = RoutesCart.TotalsDto(store, totals)
            }
        };
        return model;
    }
}
