// Stand-in for the shop's server: tokens, registration, customer info, passwords, addresses, GDPR, cards, reward points, warranties, back-in-stock subscriptions.
using System;
using static StoreServer.Api;

namespace StoreServer;

public static class RoutesAccount
{
    public static void Map(WebApplication app)
    {
        var store = app.Services.GetService(typeof(Store)) as Store;

        app.MapPost(F + "CoreAuthenticate/GetAdvancedToken", (HttpContext c) =>
        {
            var request = Body<AuthenticateRequest>(c) ?? new AuthenticateRequest { IsGuest = true };
            Customer customer;
            if (request.IsGuest)
                customer = store.Customers.FirstOrDefault(x => x.Id == request.GuestId && x.IsGuest && request.GuestId > 0) ?? store.NewGuest();
            else
            {
                customer = store.ByEmail(request.Email);
                if (customer == null || customer.Password != request.Password) return Status(400);
                if (request.TransferCartItems && store.Customers.FirstOrDefault(x => x.Id == request.GuestId && x.IsGuest) is { } guest)
                    RoutesCart.MoveItems(store, guest, customer);
            }
            return J(AuthResponse(store, customer, store.IssueToken(customer)));
        });
        app.MapPost(F + "CoreAuthenticate/ExternalAuthenticate", (HttpContext c) =>
        {
            var request = Body<ExternalAuthenticateRequest>(c);
            if (request == null || string.IsNullOrWhiteSpace(request.ExternalIdentifier)) return Status(400);
            var key = $"{request.ProviderSystemName}:{request.ExternalIdentifier}";
            var customer = store.Customers.FirstOrDefault(x => x.ExternalIds.Contains(key));
            if (customer == null)
            {
                if (string.IsNullOrWhiteSpace(request.Email)) return Status(406);
                if (store.ByEmail(request.Email) != null) return Status(409);
                var names = (request.ExternalDisplayIdentifier ?? "").Split(' ', 2);
                customer = store.Customers.FirstOrDefault(x => x.Id == request.GuestId && x.IsGuest) ?? store.NewGuest();
                customer.IsGuest = false; customer.Role = "Registered"; customer.Email = request.Email.Trim(); customer.Password = store.NewToken();
                customer.FirstName = names[0]; customer.LastName = names.Length > 1 ? names[1] : ""; customer.ExternalIds.Add(key);
            }
            return J(AuthResponse(store, customer, store.IssueToken(customer)));
        });
        app.MapGet(F + "Sundries/GetCustomerRole", (HttpContext c) => Customer(c, customer =>
            J(new CustomerRoleDto { CustomerRoleName = customer.Role, CustomerRoleId = customer.IsGuest ? 4 : customer.Role == "Registered" ? 3 : 5 })));

        app.MapGet(F + "Customer/Register", (HttpContext c) => Customer(c, _ => J(new RegisterModelDto
        {
            Email = "", Password = "",
            GdprConsents = new() { new GdprConsentModelDto { Id = 1, Message = "Sunt de acord cu prelucrarea datelor personale", IsRequired = true, RequiredMessage = "Acordul este obligatoriu" } }
        })));
        app.MapPost(F + "Customer/Register", (HttpContext c) => Customer(c, caller =>
        {
            var request = Body<RegisterRequest>(c);
            var email = request?.Model?.Email?.Trim() ?? "";
            if (!email.Contains('@') || (request.Model.Password ?? "").Length < 6 || request.Form?.GetValueOrDefault("consent1") != "on" || store.ByEmail(email) != null) return Status(400);
            var customer = caller.IsGuest ? caller : store.NewGuest();
            customer.IsGuest = false; customer.Role = "Registered"; customer.Email = email; customer.Password = request.Model.Password;
            return J(new { customer_id = customer.Id });
        }));
        app.MapGet(F + "Customer/Info", (HttpContext c) => Registered(c, customer => J(Info(customer))));
        app.MapPost(F + "Customer/Info", (HttpContext c) => Registered(c, customer =>
        {
            var model = Body<BaseModelDtoRequest<CustomerInfoModelDto>>(c)?.Model;
            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace(model?.FirstName) || string.IsNullOrWhiteSpace(model.LastName)) errors.Add("Numele și prenumele sunt obligatorii");
            if (!(model?.Email ?? "").Contains('@')) errors.Add("E-mail invalid");
            else if (store.ByEmail(model.Email) is { } other && other != customer) errors.Add("Adresa de e-mail este deja folosită");
            if (errors.Count > 0) return J(new InfoResponse { Model = model, Errors = errors }, 400);
            customer.FirstName = model.FirstName.Trim(); customer.LastName = model.LastName.Trim(); customer.Email = model.Email.Trim(); customer.Phone = model.Phone ?? "";
            return J(new InfoResponse { Model = Info(customer), Errors = new List<string>() });
        }));
        app.MapPost(F + "Customer/ChangePassword", (HttpContext c) => Registered(c, customer =>
        {
            var model = Body<ChangePasswordModelDto>(c);
            if (model == null || model.OldPassword != customer.Password || string.IsNullOrEmpty(model.NewPassword) || model.NewPassword != model.ConfirmNewPassword) return Status(400);
            if (model.NewPassword == customer.Password || customer.OldPasswords.Contains(model.NewPassword)) return Status(409);
            SetPassword(customer, model.NewPassword);
            return J(new ChangePasswordModelDto { OldPassword = "", NewPassword = "", ConfirmNewPassword = "" });
        }));
        app.MapPost(F + "Customer/PasswordRecoverySend", (HttpContext c) => Customer(c, _ =>
        {
            var model = Body<PasswordRecoveryDto>(c);
            if (store.ByEmail(model?.Email) is not { } customer) return Status(404);
            customer.RecoveryToken = Guid.NewGuid().ToString("N"); customer.RecoveryExpires = DateTime.UtcNow.AddHours(24); customer.RecoveryUsed = false;
            var link = $"{store.ShopUrl.TrimEnd('/')}/customer/PasswordRecovery?Token={customer.RecoveryToken}&Guid={customer.Guid}";
            store.Messages.Add($"recovery|{customer.Email}|{link}");
            store.Out.WriteLine($"[mail] {customer.Email} | Recuperare parolă | {link}");
            return J(model with { Result = "Un e-mail cu instrucțiuni a fost trimis" });
        }));
        app.MapGet(F + "Customer/PasswordRecoveryConfirm", (HttpContext c) => Customer(c, _ => Recovery(store, c, out var customer) is > 0 and var failure ? Status(failure) : J(new { email = customer.Email })));
        app.MapPost(F + "Customer/PasswordRecoveryConfirmPOST", (HttpContext c) => Customer(c, _ =>
        {
            if (Recovery(store, c, out var customer) is > 0 and var failure) return Status(failure == 406 ? 400 : failure);
            var model = Body<ResetPasswordDto>(c);
            if (string.IsNullOrEmpty(model?.NewPassword) || model.NewPassword != model.ConfirmNewPassword) return Status(400);
            if (model.NewPassword == customer.Password || customer.OldPasswords.Contains(model.NewPassword)) return Status(409);
            SetPassword(customer, model.NewPassword);
            customer.RecoveryUsed = true;
            return J(new { result = "Parola a fost schimbată" });
        }));
        app.MapGet(B + "Customer/GetCustomerByGuid", (HttpContext c) => Admin(c, _ =>
            store.Customers.FirstOrDefault(x => !x.IsGuest && x.Guid.ToString() == Q(c, "guid")) is { } customer
                ? J(new CustomerDto { Id = customer.Id, CustomerGuid = customer.Guid, Email = customer.Email, Username = customer.Email }) : Status(404)));
        app.MapDelete(F + "Customer/GdprToolsDelete", (HttpContext c) => Registered(c, customer =>
        {
            customer.DeletionRequested = true;
            return J("Solicitarea de ștergere a fost înregistrată");
        }));
        app.MapGet(F + "Customer/GdprToolsExport", (HttpContext c) => Registered(c, customer =>
            Results.File(System.Text.Encoding.UTF8.GetBytes($"Email,Prenume,Nume,Telefon,Adrese,Comenzi\n{customer.Email},{customer.FirstName},{customer.LastName},{customer.Phone},{customer.Addresses.Count},{store.Orders.Count(o => o.CustomerId == customer.Id)}\n"),
                "text/csv", "gdpr.csv")));

        app.MapGet(F + "Customer/Addresses", (HttpContext c) => Registered(c, customer => J(AddressList(store, customer))));
        app.MapGet(F + "Customer/AddressAdd", (HttpContext c) => Registered(c, customer =>
            J(new CustomerAddressEditModelDto { Address = Addresses.Dto(store, new Address { FirstName = customer.FirstName, LastName = customer.LastName, Email = customer.Email, Phone = customer.Phone, CountryId = 1 }) with { Id = 0 } })));
        app.MapPost(F + "Customer/CoreAddressAdd", (HttpContext c) => Registered(c, customer =>
        {
            var address = Addresses.FromDto(store, Body<BaseModelDtoRequest<CustomerAddressEditModelDto>>(c)?.Model?.Address, out var errors);
            if (errors.Count > 0) return J(new AddressAddResponse { Errors = errors }, 400);
            address.Id = store.NewId();
            customer.Addresses.Add(address);
            return J(new AddressAddResponse { Model = new CustomerAddressEditModelDto { Address = Addresses.Dto(store, address) }, Errors = new List<string>() });
        }));
        app.MapGet(F + "Customer/AddressEdit/{addressId:int}", (HttpContext c, int addressId) => Registered(c, customer =>
            customer.Addresses.FirstOrDefault(a => a.Id == addressId) is { } address ? J(new CustomerAddressEditModelDto { Address = Addresses.Dto(store, address) }) : Status(404)));
        app.MapPut(F + "Customer/CoreAddressEdit/{addressId:int}", (HttpContext c, int addressId) => Registered(c, customer =>
        {
            var index = customer.Addresses.FindIndex(a => a.Id == addressId);
            if (index < 0) return Status(404);
            var address = Addresses.FromDto(store, Body<BaseModelDtoRequest<CustomerAddressEditModelDto>>(c)?.Model?.Address, out var errors);
            if (errors.Count > 0) return J(new AddressAddResponse { Errors = errors }, 400);
            address.Id = addressId;
            customer.Addresses[index] = address;
            return J(new AddressAddResponse { Model = new CustomerAddressEditModelDto { Address = Addresses.Dto(store, address) }, Errors = new List<string>() });
        }));
        app.MapDelete(F + "Customer/AddressDelete/{addressId:int}", (HttpContext c, int addressId) => Registered(c, customer =>
            customer.Addresses.RemoveAll(a => a.Id == addressId) == 0 ? Status(404) : J(AddressList(store, customer))));

        app.MapGet(F + "Customer/Cards", (HttpContext c) => Registered(c, customer => J(new CardsModelDto { Cards = customer.Cards.Select(CardDto).ToList() })));
        app.MapDelete(F + "Customer/DeleteCard", (HttpContext c) => Registered(c, customer =>
        {
            if (customer.Cards.FirstOrDefault(x => x.Id == QInt(c, "cardId")) is not { } card) return Status(404);
            customer.Cards.Remove(card);
            return J(CardDto(card));
        }));
        app.MapGet(F + "Order/CustomerRewardPoints", (HttpContext c) => Registered(c, customer =>
        {
            const int size = 10;
            var page = Math.Max(1, QInt(c, "pageNumber"));
            var history = customer.RewardPoints.OrderByDescending(p => p.CreatedOn).ToList();
            return J(new CustomerRewardPointsModelDto
            {
                RewardPoints = history.Skip((page - 1) * size).Take(size).Select(p => new RewardPointsHistoryModelDto
                {
                    Id = p.Id, Points = p.Points, PointsBalance = p.Balance.ToString(), Message = p.Message, CreatedOn = p.CreatedOn, EndDate = p.EndDate
                }).ToList(),
                PagerModel = Pager(page, size, history.Count), RewardPointsBalance = customer.PointsBalance, RewardPointsAmount = Store.Money(customer.PointsBalance * store.PointValue),
                RewardPointsAmountValue = customer.PointsBalance * store.PointValue, MinimumRewardPointsBalance = 0, MinimumRewardPointsAmount = Store.Money(0)
            });
        }));
        app.MapGet(F + "Customer/CustomerWarranties/{availability?}", (HttpContext c, string availability) => Registered(c, customer =>
        {
            var warranties = Warranties(store, customer).Where(w => availability == null || (w.CreatedOn.AddMonths(w.Period) > DateTime.UtcNow) == bool.Parse(availability)).ToList();
            return J(new CustomerWarrantiesModelDto { CustomerWarranties = warranties, PagerModel = Pager(1, Math.Max(1, warranties.Count), warranties.Count) });
        }));
        app.MapGet(F + "Customer/DownloadWarranty/{id:int}", (HttpContext c, int id) => Registered(c, customer =>
            Warranties(store, customer).FirstOrDefault(w => w.Id == id) is { } w
                ? Results.File(System.Text.Encoding.UTF8.GetBytes($"Certificat de garanție {w.Series}-{w.Number}\n{w.ProductName} ({w.ProductSku})\nComanda {w.OrderCustomNumber}, {w.Period} luni\n"), "text/plain", $"Warranty-{id}.txt")
                : Status(404)));

        app.MapGet(F + "BackInStockSubscription/CustomerSubscriptions", (HttpContext c) => Registered(c, customer => J(Subscriptions(store, customer))));
        app.MapPost(F + "BackInStockSubscription/CustomerSubscriptionsPOST", (HttpContext c) => Registered(c, customer =>
        {
            foreach (var (key, value) in Body<Dictionary<string, string>>(c) ?? new())
                if (key.StartsWith("biss") && int.TryParse(key.Substring(4), out var id) && value == "on") customer.BackInStock.Remove(id);
            return J(Subscriptions(store, customer));
        }));
        app.MapGet(F + "BackInStockSubscription/SubscribePopup/{productId:int}", (HttpContext c, int productId) => Customer(c, customer =>
            store.ProductById(productId) is not { } product ? Status(404) : J(new BackInStockSubscribeModelDto
            {
                ProductId = product.Id, ProductName = product.Name, IsCurrentCustomerRegistered = !customer.IsGuest,
                SubscriptionAllowed = product.BackInStockAllowed && product.Stock <= 0, AlreadySubscribed = customer.BackInStock.Contains(product.Id)
            })));
        app.MapPost(F + "BackInStockSubscription/SubscribePopupPOST/{productId:int}", (HttpContext c, int productId) => Registered(c, customer =>
        {
            if (store.ProductById(productId) is not { } product) return Status(404);
            if (customer.BackInStock.Remove(product.Id)) return J("Abonarea a fost anulată");
            if (!product.BackInStockAllowed || product.Stock > 0) return Status(400);
            customer.BackInStock.Add(product.Id);
            return J("Veți fi anunțat când produsul revine în stoc");
        }));
    }

    public static AuthenticateResponse AuthResponse(Store store, Customer customer, string token) => new()
    {
        Email = customer.Email ?? "", Username = customer.Email ?? "", CustomerId = customer.Id, Token = token,
        CurrentLanguageCultureName = customer.LanguageId == 2 ? "en-US" : store.LanguageCulture, CurrentCustomerCurrencyFormatting = store.CurrencyFormatting
    };

    public static PagerModelDto Pager(int page, int size, int total) => new() { CurrentPage = page, PageSize = size, TotalRecords = total, TotalPages = Math.Max(1, (total + size - 1) / size) };

    private static CustomerInfoModelDto Info(Customer customer) => new() { Email = customer.Email, FirstName = customer.FirstName, LastName = customer.LastName, Phone = customer.Phone };

    private static void SetPassword(Customer customer, string password) { customer.OldPasswords.Add(customer.Password); customer.Password = password; }

    /// <summary>Checks a recovery link (token, email, customerGuid): 400 invalid, 406 already used, 410 expired, else 0.</summary>
    private static int Recovery(Store store, HttpContext c, out Customer customer)
    {
        customer = store.ByEmail(Q(c, "email"));
        if (customer == null || customer.Guid.ToString() != Q(c, "customerGuid") || customer.RecoveryToken == null || customer.RecoveryToken != Q(c, "token")) return 400;
        if (customer.RecoveryUsed) return 406;
        return customer.RecoveryExpires < DateTime.UtcNow ? 410 : 0;
    }

    private static CustomerAddressListModelDto AddressList(Store store, Customer customer) => new() { Addresses = customer.Addresses.Select(a => Addresses.Dto(store, a)).ToList() };

    private static CardModelDto CardDto(Card card) => new()
    {
        CardId = card.Id, CardName = card.Name, CardNumber = card.Number, CardType = Enum.Parse<CardType>(card.Type), PreferredCard = card.Preferred, TokenExpirationDate = card.Expires
    };

    private static List<CustomerWarrantyModelDto> Warranties(Store store, Customer customer) =>
        store.Orders.Where(o => o.CustomerId == customer.Id && o.Status == OrderStatus.Complete).SelectMany(o => o.Lines.Where(l => l.UnitPrice > 0).Select(l =>
        {
            var product = store.ProductById(l.ProductId);
            return new CustomerWarrantyModelDto
            {
                Id = l.Id, OrderId = o.Id, OrderItemId = l.Id, ProductId = l.ProductId, Series = "GAR", Number = $"{o.Id}{l.Id}", Period = 24, ProductSku = l.Sku, ProductName = l.Name,
                ProductSeName = product?.SeName ?? "", ProductManufacturer = store.ManufacturerById(product?.ManufacturerId ?? 0)?.Name ?? "", CreatedOn = o.CreatedOn,
                OrderCustomNumber = o.Number, OrderCreatedOn = o.CreatedOn, ReviewOverviewModel = Catalog.ReviewOverview(product), DefaultPictureModel = Pictures.Of(store, product?.SeName ?? "product", 0)
            };
        })).ToList();

    private static CustomerBackInStockSubscriptionsModelDto Subscriptions(Store store, Customer customer) => new()
    {
        Subscriptions = customer.BackInStock.Select(store.ProductById).Where(p => p != null).Select(p => new CustomerBackInStockSubscriptionsModelDto.SubscriptionModelDto { Id = p.Id, ProductId = p.Id, ProductName = p.Name, SeName = p.SeName }).ToList(),
        PagerModel = Pager(1, 10, customer.BackInStock.Count)
    };
}

/// <summary>Addresses as the client's CoreAddressDto: the form's template (which fields, which catalogues) and the values.</summary>
public static class Addresses
{
    public static CoreAddressDto Dto(Store store, Address a)
    {
        var country = store.Countries.FirstOrDefault(x => x.Id == a.CountryId) ?? store.Countries.FirstOrDefault();
        var state = country?.States.FirstOrDefault(s => s.Id == a.StateId);
        var city = state?.Cities.FirstOrDefault(x => x.Id == a.CityId);
        return new CoreAddressDto
        {
            Id = a.Id, FirstName = a.FirstName ?? "", LastName = a.LastName ?? "", Email = a.Email ?? "", Company = a.Company ?? "", CompanyEnabled = true, IsCompany = a.IsCompany,
            CountryEnabled = true, CountryId = country?.Id, CountryName = country?.Name ?? "", StateProvinceEnabled = true, StateProvinceId = a.StateId, StateProvinceName = state?.Name ?? "",
            CountyEnabled = false, County = "", CityEnabled = true, CityRequired = true, City = city?.Name ?? a.City ?? "", CityId = a.CityId, UseCityCatalog = true,
            StreetAddressEnabled = true, StreetAddressRequired = true, Address1 = a.Address1 ?? "", StreetId = a.StreetId, UseStreetCatalog = true, Address2 = "",
            StreetNumberEnabled = true, StreetNumberRequired = true, StreetNumber = a.StreetNumber ?? "", BuildingEnabled = true, Building = a.Building ?? "",
            EntranceEnabled = true, Entrance = a.Entrance ?? "", ApartmentEnabled = true, Apartment = a.Apartment ?? "",
            ZipPostalCodeEnabled = true, ZipPostalCodeRequired = true, ZipPostalCode = a.Zip ?? "", PhoneEnabled = true, PhoneRequired = true, PhoneNumber = a.Phone ?? "", FaxNumber = "",
            VatNumberEnabled = true, VatNumber = a.VatNumber ?? "", RegistrationNumberEnabled = true, RegistrationNumber = a.RegistrationNumber ?? "", UseLoadCompanyDataButton = true,
            AvailableCountries = store.Countries.Select(x => new SelectListItemDto { Text = x.Name, Value = x.Id.ToString(), Selected = x.Id == country?.Id }).ToList(),
            AvailableStates = (country?.States ?? new()).Select(s => new SelectListItemDto { Text = s.Name, Value = s.Id.ToString(), Selected = s.Id == a.StateId }).ToList(),
            AvailableCities = (state?.Cities ?? new()).Select(x => new SelectListItemDto { Text = x.Name, Value = x.Id.ToString(), Selected = x.Id == a.CityId }).ToList(),
            AvailableStreets = (city?.Streets ?? new()).Select(x => new SelectListItemDto { Text = x.Name, Value = x.Id.ToString(), Selected = x.Id == a.StreetId }).ToList()
        };
    }

    public static Address FromDto(Store store, CoreAddressDto dto, out List<string> errors)
    {
        errors = new List<string>();
        if (dto == null) { errors.Add("Adresa lipsește"); return null; }
        var city = dto.CityId is > 0 ? store.CityById(dto.CityId.Value) : null;
        var street = city?.Streets.FirstOrDefault(s => s.Id == dto.StreetId);
        var address = new Address
        {
            FirstName = dto.FirstName?.Trim(), LastName = dto.LastName?.Trim(), Email = dto.Email?.Trim(), Company = dto.Company?.Trim(), IsCompany = dto.IsCompany || !string.IsNullOrWhiteSpace(dto.Company),
            VatNumber = dto.VatNumber, RegistrationNumber = dto.RegistrationNumber, CountryId = dto.CountryId ?? 1, StateId = dto.StateProvinceId ?? 0, CityId = city?.Id ?? 0,
            City = city?.Name ?? dto.City?.Trim(), StreetId = street?.Id ?? 0, Address1 = street?.Name ?? dto.Address1?.Trim(), StreetNumber = dto.StreetNumber?.Trim(),
            Building = dto.Building, Entrance = dto.Entrance, Apartment = dto.Apartment, Zip = dto.ZipPostalCode?.Trim(), Phone = dto.PhoneNumber?.Trim()
        };
        if (string.IsNullOrWhiteSpace(address.FirstName + address.Company)) errors.Add("Numele este obligatoriu");
        if (store.Countries.SelectMany(x => x.States).All(s => s.Id != address.StateId)) errors.Add("Județul este obligatoriu");
        if (string.IsNullOrWhiteSpace(address.City)) errors.Add("Localitatea este obligatorie");
        if (string.IsNullOrWhiteSpace(address.Address1)) errors.Add("Strada este obligatorie");
        if (string.IsNullOrWhiteSpace(address.Phone)) errors.Add("Telefonul este obligatoriu");
        return address;
    }

    /// <summary>An address as the one-line text of an address list: "Name,Address details".</summary>
    public static string Text(Store store, Address a) =>
        $"{(string.IsNullOrWhiteSpace(a.Company) ? $"{a.FirstName} {a.LastName}" : a.Company)},{string.Join(", ", new[] { store.StateName(a.StateId), a.City, a.Address1, a.StreetNumber, a.Zip, a.Phone }.Where(s => !string.IsNullOrWhiteSpace(s)))}";
}
