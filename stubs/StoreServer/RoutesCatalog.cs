// Stand-in for the shop's server: catalogue (categories, brands, products, search, filters, sorting), widgets (sliders, carousels, sale of the day, HTML, attachments), reviews, stock, Oney, Connect membership.
using System;
using System.Globalization;
using System.Text;
using System.Text.Json;
using static StoreServer.Api;

namespace StoreServer;

/// <summary>
/// Registers the catalogue HTTP routes on a minimal-API app and answers them from the in-memory
/// Store that is resolved once at mapping time, so every handler reads and changes the same shared
/// object. Most handlers go through Customer or Registered and reply with J or Status. Catalog
/// builds the listing, detail and review DTOs. Filters derives the filter panel and applies a
/// request's selections before Catalog.Page sorts and pages the result. Carousels picks item ids by
/// source, and Oney prices instalment plans with fixed surcharges. Review posts, helpfulness votes,
/// review prompts and subscriptions change Store state directly.
/// </summary>
public static class RoutesCatalog
{
    public static void Map(WebApplication app)
    {
        var store = app.Services.GetService(typeof(Store)) as Store;

        app.MapGet(F + "Catalog/GetAdvancedCatalogRoot", (HttpContext c) => Customer(c, _ =>
            J(store.Children(0).Select(x => Catalog.CategoryDto(store, x, QInt(c, "imageSize"), Q(c, "includeSubcategories") == "True")).ToList())));
        app.MapPost(F + "Catalog/GetAdvancedCategory/{categoryId:int}/{imageSize:int}", (HttpContext c, int categoryId, int imageSize) => Customer(c, _ =>
            categoryId == 0 ? J(new CategoryResponseDto { SubCategories = new() }) : store.CategoryById(categoryId) is not { } category ? Status(404) : J(new CategoryResponseDto
            {
                CategoryModelDto = Catalog.CategoryDto(store, category, imageSize, false),
                SubCategories = store.Children(category.Id).Select(x => new SubCategoryModelDto
                {
                    Id = x.Id, Name = x.Name, SeName = x.SeName, NumberOfProducts = store.InCategory(x.Id).Count(), PictureModel = Pictures.Of(store, x.SeName, imageSize)
                }).ToList()
            })));
        app.MapPost(F + "Catalog/GetManufacturer/{id:int}", (HttpContext c, int id) => Customer(c, _ =>
            store.ManufacturerById(id) is { } m ? J(new ManufacturerDto { ManufacturerModel = Catalog.ManufacturerDto(store, m, 0) }) : Status(404)));
        app.MapGet(F + "Catalog/AdvancedManufacturerAll/{imageSize:int}", (HttpContext c, int imageSize) => Customer(c, _ =>
            J(store.Manufacturers.OrderBy(m => m.Name).Select(m => Catalog.ManufacturerDto(store, m, imageSize)).ToList())));
        app.MapGet(E + "ElasticSearch/SearchTermAutoComplete", (HttpContext c) => Customer(c, _ =>
        {
            var term = Q(c, "term") ?? "";
            if (term.Trim().Length < 2) return J(new List<AutocompleteItemModelDto>());
            var items = store.Categories.Where(x => Catalog.Matches(term, x.Name)).Select(x => Suggestion(term, x.Id, "Category", x.Name, null))
                .Concat(store.Manufacturers.Where(m => Catalog.Matches(term, m.Name)).Select(m => Suggestion(term, m.Id, "Manufacturer", m.Name, null)))
                .Concat(Catalog.Listing(store, 0, 0, term).Select(p => Suggestion(term, p.Id, "Product", p.Name, Pictures.Of(store, p.SeName + "-1", QInt(c, "imageSize")).ImageUrl) with { SearchUrl = "/" + p.SeName }));
            return J(items.Take(10).ToList());
        }));
        app.MapPost(E + "ElasticSearch/SearchProducts", (HttpContext c) => Customer(c, _ =>
        {
            var request = Body<SearchRequest>(c) ?? new SearchRequest();
            return J(Catalog.Page(store, Catalog.Listing(store, 0, 0, request.Keyword), request.OrderBy, request.PageNumber, request.PageSize, request.ImageSize));
        }));
        app.MapGet(S + "AjaxFilters/GetFilterOptions/{zone}/{categoryId:int}/{manufacturerId:int}/{vendorId:int}", (HttpContext c, int categoryId, int manufacturerId) => Customer(c, _ =>
        {
            var category = store.CategoryById(categoryId);
            if (categoryId > 0 && category == null || manufacturerId > 0 && store.ManufacturerById(manufacturerId) == null) return Status(404);
            var products = Catalog.Listing(store, categoryId, manufacturerId, null).ToList();
            var model = Filters.Options(store, products, categoryId);
            model.CatalogProductsModel = Catalog.Page(store, products, 0, 1, 20, 0);
            model.CategoryDetails = category == null ? null : new CategoryDetailsDto
            {
                Id = category.Id, Name = category.Name, Description = category.Description, MetaKeywords = category.MetaKeywords, CategoryTemplateName = category.Template, CurrentServerTime = DateTime.UtcNow
            };
            return J(model);
        }));
        app.MapPost(S + "AjaxFilters/GetFilteredProducts/{imageSize:int}", (HttpContext c, int imageSize) => Customer(c, _ =>
        {
            // Answers both as the filter page's ProductsModelDto and as a product page (CatalogProductsModelDto).
            var request = Body<FilteredProductsModelDto>(c) ?? new FilteredProductsModelDto();
            var products = Filters.Apply(store, Catalog.Listing(store, request.CategoryId, request.ManufacturerId, request.Keyword), request).ToList();
            var page = JsonSerializer.SerializeToNode(Catalog.Page(store, products, request.Orderby ?? 0, request.PageNumber, request.Pagesize ?? 20, imageSize), Json.Options).AsObject();
            foreach (var (key, value) in JsonSerializer.SerializeToNode(Filters.States(store, request), Json.Options).AsObject().ToList())
                if (!page.ContainsKey(key)) page[key] = value?.DeepClone();
            return J(page);
        }));
        app.MapGet(F + "Product/AdvancedNewProducts/{imageSize:int}", (HttpContext c, int imageSize) => Customer(c, _ =>
            J(store.Products.Where(p => p.MarkAsNew).OrderByDescending(p => p.CreatedOn).Select(p => Catalog.Overview(store, p, imageSize)).ToList())));

        app.MapGet(F + "Product/GetAdvancedProductDetails", (HttpContext c) => Customer(c, customer =>
            store.ProductById(QInt(c, "productId")) is { } product
                ? J(new ProductDetailsResponse { ProductDetailsModel = Catalog.Details(store, product, customer, QInt(c, "productImageSize")), ProductTemplateViewPath = product.Template })
                : Status(404)));
        app.MapGet(F + "Sundries/GetStockQuantityMessage/{productId:int}", (HttpContext c, int productId) => Customer(c, _ =>
            store.ProductById(productId) is not { } product ? Status(404) : J(new StockQuantityMessageModelDto
            {
                ProductId = product.Id, HasAttributes = product.Attributes.Count > 0, StockQuantity = product.Stock,
                StockAvailability = product.Stock <= 0 ? "Stoc epuizat" : product.Stock <= 5 ? $"Stoc limitat ({product.Stock} buc.)" : "În stoc"
            })));
        app.MapGet(F + "Catalog/GetProductShippingMethods", (HttpContext c) => Customer(c, _ =>
            J(store.ShippingMethods.Select((m, i) => new ProductShippingMethodDto
            {
                Id = i + 1, ShippingMethodSystemName = m.SystemName, DisplayName = m.Name, PictureUrl = Pictures.Of(store, m.Picture ?? m.SystemName, QInt(c, "imageSize")).ImageUrl, ShippingCost = m.Rate, ShowOnProductPage = true
            }).Concat(store.PickupPoints.Select((p, i) => new ProductShippingMethodDto
            {
                Id = 100 + i, ShippingMethodSystemName = p.Provider, DisplayName = p.Name, PictureUrl = Pictures.Of(store, p.Provider, QInt(c, "imageSize")).ImageUrl, ShippingCost = p.Fee, ShowOnProductPage = true, IsPickupPoint = true
            })).ToList())));
        app.MapGet(F + "ReviewNotificationApi/GetReviewForProduct/{imageSize:int}", (HttpContext c, int imageSize) => Customer(c, customer =>
        {
            // A product the customer received and has not reviewed yet, offered once.
            var product = store.Orders.Where(o => o.CustomerId == customer.Id && o.Status == OrderStatus.Complete).SelectMany(o => o.Lines).Select(l => store.ProductById(l.ProductId))
                .FirstOrDefault(p => p != null && !customer.ReviewPrompts.Contains(p.Id) && p.Reviews.All(r => r.CustomerId != customer.Id));
            if (product == null) return Status(204);
            customer.ReviewPrompts.Add(product.Id);
            return J(new ReviewNotificationModelDto { IsVisible = true, ProductId = product.Id, ProductName = product.Name, PictureUrl = Pictures.Of(store, product.SeName + "-1", imageSize).ImageUrl });
        }));
        app.MapGet(F + "Product/ProductReviews/{productId:int}", (HttpContext c, int productId) => Customer(c, _ =>
            store.ProductById(productId) is { } product ? J(Catalog.Reviews(product)) : Status(404)));
        app.MapPost(F + "Product/ProductReviewsAdd/{productId:int}", (HttpContext c, int productId) => Customer(c, customer =>
        {
            if (store.ProductById(productId) is not { } product) return Status(404);
            if (customer.IsGuest) return Status(400);
            var add = Body<ProductReviewsModelDto>(c)?.AddProductReview;
            var model = Catalog.Reviews(product);
            if (string.IsNullOrWhiteSpace(add?.ReviewText) || add.Rating is < 1 or > 5)
                return J(model with { AddProductReview = (add ?? new AddProductReviewModelDto()) with { SuccessfullyAdded = false, Result = "Completați recenzia și nota" } });
            product.Reviews.Add(new Review
            {
                Id = store.NewId(), ProductId = product.Id, CustomerId = customer.Id, CustomerName = $"{customer.FirstName} {customer.LastName}".Trim() is { Length: > 0 } n ? n : customer.Email,
                Title = add.Title ?? "", Text = add.ReviewText, Rating = add.Rating, WrittenOn = DateTime.UtcNow
            });
            return J(Catalog.Reviews(product) with { AddProductReview = add with { SuccessfullyAdded = true, Result = "Recenzia a fost adăugată" } });
        }));
        app.MapPost(F + "Product/SetProductReviewHelpfulness/{reviewId:int}", (HttpContext c, int reviewId) => Customer(c, customer =>
        {
            if (store.Products.SelectMany(p => p.Reviews).FirstOrDefault(r => r.Id == reviewId) is not { } review) return Status(404);
            var result = customer.IsGuest ? "Doar clienții înregistrați pot vota" : review.CustomerId == customer.Id ? "Nu vă puteți vota propria recenzie" : null;
            if (result == null) { review.Votes[customer.Id] = Q(c, "washelpful") == "True"; result = "Vă mulțumim pentru vot"; }
            return J(new SetProductReviewHelpfulnessResponse { Result = result, TotalYes = review.Votes.Count(v => v.Value), TotalNo = review.Votes.Count(v => !v.Value) });
        }));
        app.MapGet(F + "Product/CustomerProductReviews", (HttpContext c) => Registered(c, customer =>
        {
            var reviews = store.Products.SelectMany(p => p.Reviews.Where(r => r.CustomerId == customer.Id).Select(r => (p, r))).OrderByDescending(x => x.r.WrittenOn).ToList();
            return J(new CustomerProductReviewsModelDto
            {
                ProductReviews = reviews.Select(x => new CustomerProductReviewModelDto
                {
                    ProductId = x.p.Id, ProductName = x.p.Name, ProductSeName = x.p.SeName, Title = x.r.Title, ReviewText = x.r.Text, Rating = x.r.Rating,
                    WrittenOnStr = x.r.WrittenOn.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture), ApprovalStatus = x.r.Approved ? "Aprobat" : "În așteptare"
                }).ToList(),
                PagerModel = RoutesAccount.Pager(1, Math.Max(1, reviews.Count), reviews.Count)
            });
        }));
        app.MapPost(F + "CorrelatedProductsApi/GetCorrelatedProducts/{productId:int}/{imageSize:int}", (HttpContext c, int productId, int imageSize) => Customer(c, _ =>
        {
            if (store.ProductById(productId) is not { } product) return Status(404);
            var deepest = product.Categories.Select(store.CategoryById).Where(x => x != null).OrderByDescending(x => x.ParentId).FirstOrDefault();
            var products = deepest == null ? new List<Product>() : store.InCategory(deepest.Id).Where(p => p.Id != product.Id && !product.Related.Contains(p.Id)).Take(4).ToList();
            return J(new CorrelatedProductsDto { Products = products.Select(p => Catalog.Overview(store, p, imageSize)).ToList() });
        }));

        app.MapPost(S + "AnywhereSliders/GetByWidgetZones", (HttpContext c) => Customer(c, _ =>
        {
            var zones = Body<List<string>>(c) ?? new();
            return J(new WidgetZonesAnywhereSlidersModelDto
            {
                WidgetSliders = zones.Distinct().Where(z => store.Slides.Any(s => s.Zone == z)).Select(z => new WidgetZoneAnywhereSlidersModelDto
                {
                    WidgetZone = z,
                    Sliders = new WidgetZoneAnywhereSlidersModelDto.AnywhereSlidersModelDto
                    {
                        Sliders = new() { new AnywhereSlidersDto { Id = 1, SystemName = z, Slides = store.Slides.Where(s => s.Zone == z).Select(s => SlideDto(store, s)).ToList() } }
                    }
                }).ToList()
            });
        }));
        app.MapPost(S + "JCarousel/GetByWidgetZones/{productId:int}/{imageSize:int}", (HttpContext c, int productId, int imageSize) => Customer(c, customer =>
        {
            var zones = Body<List<string>>(c) ?? new();
            var result = zones.Distinct().Select(z => new WidgetZoneJCarouselsModelDto
            {
                WidgetZone = z, Carousels = store.Carousels.Where(x => x.Zone == z).Select(x => Carousels.Dto(store, x, productId, customer, imageSize)).Where(x => x.Items.Count > 0).ToList()
            }).Where(z => z.Carousels.Count > 0).ToList();
            return J(new WidgetZonesJCarouselsModelDto { Carousels = result });
        }));
        app.MapGet(S + "SaleOfTheDay/GetByWidgetZone/{zone}/{imageSize:int}", (HttpContext c, string zone, int imageSize) => Customer(c, _ => J(new SaleOfTheDayOffersModelDto
        {
            SaleOfTheDayOffers = zone != "home_page_before_best_sellers" || store.SaleOfTheDay.Count == 0 ? new() : new()
            {
                new SaleOfTheDayOfferModelDto
                {
                    Id = 1, Title = "Oferta zilei",
                    Products = store.SaleOfTheDay.Select(store.ProductById).Where(p => p != null).Select(p => new ProductOverviewModelWithThumbsDto { ProductOverviewModel = Catalog.Overview(store, p, imageSize) }).ToList()
                }
            }
        })));
        app.MapGet(S + "HtmlWidgets/GetByWidgetZone/{zone}/{productId:int}/{categoryId:int}/{manufacturerId:int}/{topicId:int}", (HttpContext c, string zone) => Customer(c, _ => J(new HtmlWidgetsPublicFullModelDto
        {
            HtmlWidgets = store.HtmlWidgets.Where(w => w.Zone == zone).Select(w => new HtmlWidgetsPublicModelDto { Id = w.Id, Name = w.Name, HtmlContent = w.Html.Replace("{base}", store.BaseUrl) }).ToList()
        })));
        app.MapGet(S + "Attachments/GetProductAttachments/{productId:int}", (HttpContext c, int productId) => Customer(c, _ =>
            store.ProductById(productId) is not { } product ? Status(404) : J(new AttachmentPublicFullDto
            {
                Attachments = product.Attachments.Select((name, i) => new AttachmentDto { Id = product.Id * 100 + i, DownloadId = product.Id * 100 + i, Name = name }).ToList()
            })));
        // In this stub, downloadId is split into a product id (downloadId / 100) and an attachment
        // index (downloadId % 100), and the reply is a generated plain-text file holding only the
        // attachment name and the product name, with no stored attachment content behind it.
        app.MapGet("/Attachment/DownloadFile", (HttpContext c) => store.ProductById(QInt(c, "downloadId") / 100) is { } product && product.Attachments.ElementAtOrDefault(QInt(c, "downloadId") % 100) is { } name
            ? Results.File(Encoding.UTF8.GetBytes($"{name}\n{product.Name}\n"), "text/plain", name + ".txt") : Results.NotFound());

        app.MapGet(F + "Oney/PriceValueThresholds", (HttpContext c) => Customer(c, _ => J(new OneyThresholdModelDto { MinValue = store.OneyMin, MaxValue = store.OneyMax })));
        app.MapGet(F + "Oney/LegalMentions", (HttpContext c) => Customer(c, _ => Results.Content(Oney.LegalMentions, "text/html")));
        app.MapGet(F + "Oney/ProductInstallments", (HttpContext c) => Customer(c, _ =>
        {
            if (!decimal.TryParse(Q(c, "productPrice"), NumberStyles.Number, CultureInfo.InvariantCulture, out var price) || price < store.OneyMin || price > store.OneyMax) return Status(400);
            return J(new ProductDetailsInstallmentModelDto
            {
                CurrencyCode = "RON", ThreeInstallmentsModel = Oney.Plan(price, 3), FourInstallmentsModel = Oney.Plan(price, 4),
                LegalMentions = Oney.LegalMentions
            });
        }));
        app.MapPost(F + "Product/Subscribe", (HttpContext c) => Registered(c, customer =>
        {
            var model = Body<SubscribeModelDto>(c);
            var product = store.ProductById(int.TryParse(store.Settings.GetValueOrDefault("WebApiCommonSettings.ConnectProductId"), out var id) ? id : 0);
            var billing = customer.Addresses.FirstOrDefault(a => a.Id == model?.BillingAddressId);
            if (model?.Address != null && billing == null && model.BillingAddressId == 0)
            {
                billing = Addresses.FromDto(store, model.Address, out var errors);
                if (errors.Count > 0) return Status(400);
                billing.Id = store.NewId();
                customer.Addresses.Add(billing);
            }
            if (product == null || billing == null) return Status(400);
            var order = RoutesCheckout.PlaceOrder(store, customer, new[] { new CartItem { Id = store.NewId(), ProductId = product.Id, Quantity = 1 } }, billing, billing, "Payments.MobilPay", null);
            var subscription = store.Subscriptions.FirstOrDefault(s => s.Id == QInt(c, "subscriptionId") && s.CustomerId == customer.Id)
                ?? new Subscription { Id = store.NewId(), CustomerId = customer.Id, AutoRenew = true };
            if (!store.Subscriptions.Contains(subscription)) store.Subscriptions.Add(subscription);
            subscription.OrderId = order.Id; subscription.NextPayment = DateTime.UtcNow.Date.AddYears(1);
            return J(new ConnectSubscribeResponse { OrderId = order.Id });
        }));
        app.MapPost(F + "Product/CancelResubscribe", (HttpContext c) => Registered(c, customer =>
            Subscription(store, c, customer) is { } s ? Do(() => s.AutoRenew = false, J("Reînnoirea a fost oprită")) : Status(404)));
        app.MapPost(F + "Product/ContinueResubscribe", (HttpContext c) => Registered(c, customer =>
            Subscription(store, c, customer) is { } s ? Do(() => s.AutoRenew = true, J(new SubscriptionActionResponse { NextPaymentDate = s.NextPayment })) : Status(404)));
        app.MapPost(F + "Product/RetrySubscriptionPayment", (HttpContext c) => Registered(c, customer =>
            Subscription(store, c, customer) is { } s && store.Orders.FirstOrDefault(o => o.Id == s.OrderId) is { Paid: false } order ? RoutesCheckout.PaymentForm(store, order) : Status(404)));
    }

    private static IResult Do(System.Action action, IResult result) { action(); return result; }

    private static Subscription Subscription(Store store, HttpContext c, Customer customer) => store.Subscriptions.FirstOrDefault(s => s.Id == QInt(c, "subscriptionId") && s.CustomerId == customer.Id);

    private static AutocompleteItemModelDto Suggestion(string term, int id, string type, string name, string picture) => new()
    {
        Id = id, Term = name, SuggestionText = name, EntityType = type, EntityName = name, ProductPictureUrl = picture ?? "", SearchUrl = "", ShowSearchTerm = true
    };

    private static AnywhereSliderDto SlideDto(Store store, Slide s) => new()
    {
        Id = s.Id, SystemName = s.Picture, PicturePath = store.Picture(s.Picture), MobileAppPicturePath = store.Picture(s.Picture + "-mobile"),
        SlideAction = new ActionModelDto
        {
            Action = Enum.Parse<CoreDomain.Action>(s.Action), EntityType = Enum.Parse<CoreDomain.EntityType>(s.EntityType), EntityId = s.EntityId, EntityName = s.EntityName, TargetUrl = s.TargetUrl, Href = s.TargetUrl
        }
    };
}

public static class Pictures
{
    public static PictureModelDto Of(Store store, string name, int size) => new()
    {
        ImageUrl = store.Picture(name, size), ThumbImageUrl = store.Picture(name, 100), FullSizeImageUrl = store.Picture(name), Title = name, AlternateText = name
    };
}

/// <summary>Catalogue DTOs built from the state, and the listing rules (search, sort, page).</summary>
public static class Catalog
{
    public static readonly (string Value, string Text)[] SortOptions =
        { ("0", "Poziție"), ("5", "Nume: A - Z"), ("6", "Nume: Z - A"), ("10", "Preț: crescător"), ("11", "Preț: descrescător"), ("15", "Cele mai noi") };

    public static CategoryDto CategoryDto(Store store, Category x, int imageSize, bool withChildren) => new()
    {
        Id = x.Id, Name = x.Name, SeName = x.SeName, ImageUrl = store.Picture(x.SeName, imageSize), ShowOnHomePage = x.ShowOnHomePage, NumberOfProducts = store.InCategory(x.Id).Count(),
        SubCategories = withChildren ? store.Children(x.Id).Select(child => CategoryDto(store, child, imageSize, true)).ToList() : new()
    };

    public static ManufacturerModelDto ManufacturerDto(Store store, Manufacturer m, int imageSize) => new() { Id = m.Id, Name = m.Name, SeName = m.SeName, PictureModel = Pictures.Of(store, m.SeName, imageSize) };

    public static ProductReviewOverviewModelDto ReviewOverview(Product p) => new()
    {
        ProductId = p?.Id ?? 0, RatingSum = p?.Reviews.Where(r => r.Approved).Sum(r => r.Rating) ?? 0, TotalReviews = p?.Reviews.Count(r => r.Approved) ?? 0, AllowCustomerReviews = true
    };

    public static ProductOverviewModelDto Overview(Store store, Product p, int imageSize) => new()
    {
        Id = p.Id, Name = p.Name, SeName = p.SeName, ShortDescription = p.ShortDescription, FullDescription = p.FullDescription, MarkAsNew = p.MarkAsNew,
        DefaultPictureModel = Pictures.Of(store, p.SeName + "-1", imageSize), ReviewOverviewModel = ReviewOverview(p),
        ProductPrice = new ProductOverviewProductPriceModelDto
        {
            Price = Store.Money(p.Price), PriceValue = p.Price, OldPrice = p.OldPrice > p.Price ? Store.Money(p.OldPrice) : null, OldPriceValue = p.OldPrice > p.Price ? p.OldPrice : 0,
            DiscountPercentage = p.OldPrice > p.Price ? Math.Round((p.OldPrice - p.Price) * 100 / p.OldPrice) : 0,
            HasFromPrice = p.Attributes.Any(a => a.Values.Any(v => v.PriceAdjustment != 0)), DisableBuyButton = p.Stock <= 0
        }
    };

    public static ProductDetailsModelDto Details(Store store, Product p, Customer customer, int imageSize) => new()
    {
        Id = p.Id, Name = p.Name, SeName = p.SeName, ShortDescription = p.ShortDescription, FullDescription = p.FullDescription, Sku = p.Sku, InStock = p.Stock > 0, CompareProductsEnabled = true, HasMembershipPrice = p.MembershipPrice > 0,
        DefaultPictureModel = Pictures.Of(store, p.SeName + "-1", imageSize), PictureModels = Enumerable.Range(1, Math.Max(1, p.Pictures)).Select(i => Pictures.Of(store, $"{p.SeName}-{i}", imageSize)).ToList(),
        VideoModels = p.Videos.Select(v => new VideoModelDto { VideoUrl = store.Url($"videos/{v}"), VideoThumbnailUrl = store.Picture(v) }).ToList(),
        TierPrices = p.TierPrices.Select(t => new TierPriceModelDto { Quantity = t.Key, Price = Store.Money(t.Value), PriceValue = t.Value }).ToList(), GiftCard = new ProductDetailsModelDto.GiftCardModelDto(),
        ProductPrice = new ProductDetailsModelDto.ProductPriceModelDto
        {
            CurrencyCode = "RON", Price = Store.Money(p.Price), PriceValue = p.Price, OldPrice = p.OldPrice > p.Price ? Store.Money(p.OldPrice) : null, OldPriceValue = p.OldPrice > p.Price ? p.OldPrice : 0,
            CustomerRole = customer.Role, CustomerRoleColor = ""
        },
        AddToCart = new AddToCartModelDto { ProductId = p.Id, EnteredQuantity = 1, AllowedQuantities = new(), DisableBuyButton = p.Stock <= 0, AvailableForPreOrder = p.PreOrder > DateTime.UtcNow, PreOrderAvailabilityStartDateTimeUtc = p.PreOrder },
        ProductAttributes = p.Attributes.Select(a => new ProductDetailsModelDto.ProductDetailsAttributeModelDto
        {
            Id = a.Id, ProductId = p.Id, ProductAttributeId = a.AttributeId, Name = a.Name, TextPrompt = a.Name, Description = "", DefaultValue = "", IsRequired = a.Required,
            AttributeControlType = Enum.Parse<ControlType>(a.Control), AllowedFileExtensions = new List<string>(),
            Values = a.Values.Select(v => new ProductAttributeValueModelDto
            {
                Id = v.Id, Name = v.Name, ColorSquaresRgb = v.Color ?? "", PriceAdjustment = v.PriceAdjustment == 0 ? "" : (v.PriceAdjustment > 0 ? "+" : "-") + Store.Money(Math.Abs(v.PriceAdjustment)),
                PriceAdjustmentValue = v.PriceAdjustment, IsPreSelected = v.PreSelected, Quantity = 1, ImageSquaresPictureModel = Pictures.Of(store, $"{p.SeName}-{v.Id}", 0)
            }).ToList()
        }).ToList(),
        ProductManufacturers = store.ManufacturerById(p.ManufacturerId) is { } m
            ? new() { new ManufacturerBriefInfoModelDto { Id = m.Id, Name = m.Name, SeName = m.SeName, IsActive = true, CustomProperties = { ["PictureUrl"] = store.Picture(m.SeName) } } } : new(),
        ProductReviewOverview = ReviewOverview(p),
        ProductSpecificationModel = new ProductSpecificationModelDto
        {
            Groups = p.Specs.GroupBy(s => s.Group).Select((g, i) => new ProductSpecificationAttributeGroupModelDto
            {
                Id = i + 1, Name = g.Key,
                Attributes = g.Select(s => new ProductSpecificationAttributeModelDto { Id = Filters.SpecId(store, s.Name), Name = s.Name, Values = new List<ProductSpecificationAttributeValueModelDto> { new() { ValueRaw = s.Value, ColorSquaresRgb = "" } } }).ToList()
            }).ToList()
        },
        ProductTags = p.Tags.Select((t, i) => new ProductTagModelDto { Id = i + 1, Name = t, SeName = t.ToLowerInvariant().Replace(' ', '-'), ProductCount = store.Products.Count(x => x.Tags.Contains(t)) }).ToList(),
        SubscriptionBenefits = new SubscriptionBenefitsDto
        {
            SubscriptionLevelName = "Connect", OldPrice = Store.Money(p.Price), OldPriceValue = p.Price, AdjustedPrice = Store.Money(p.MembershipPrice), AdjustedPriceValue = p.MembershipPrice, IsActive = false
        },
        Membership = new SubscribeModelDto
        {
            BillingAddressId = customer.Addresses.FirstOrDefault()?.Id ?? 0, Address = Addresses.Dto(store, new Address { FirstName = customer.FirstName, LastName = customer.LastName, Email = customer.Email }) with { Id = 0 },
            AvailableAddresses = customer.Addresses.Select((a, i) => new SelectListItemDto { Text = Addresses.Text(store, a), Value = a.Id.ToString(), Selected = i == 0 }).ToList()
        }
    };

    public static ProductReviewsModelDto Reviews(Product p) => new()
    {
        ProductId = p.Id, ProductName = p.Name, ProductSeName = p.SeName, ReviewTypeList = new(), AddAdditionalProductReviewList = new(),
        AddProductReview = new AddProductReviewModelDto { Title = "", ReviewText = "", Rating = 5, Result = "" },
        Items = p.Reviews.Where(r => r.Approved).OrderByDescending(r => r.WrittenOn).Select(r => new ProductReviewModelDto
        {
            Id = r.Id, CustomerId = r.CustomerId, CustomerName = r.CustomerName, Title = r.Title, ReviewText = r.Text, ReplyText = "", Rating = r.Rating, WrittenOn = r.WrittenOn,
            Helpfulness = new ProductReviewHelpfulnessModelDto { ProductReviewId = r.Id, HelpfulYesTotal = r.Votes.Count(v => v.Value), HelpfulNoTotal = r.Votes.Count(v => !v.Value) },
            AdditionalProductReviewList = new()
        }).ToList()
    };

    public static string Fold(string text) =>
        new string((text ?? "").Normalize(NormalizationForm.FormD).Where(ch => CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();

    public static bool Matches(string term, params string[] fields)
    {
        var haystack = Fold(string.Join(" ", fields));
        return Fold(term).Split(' ', StringSplitOptions.RemoveEmptyEntries).All(haystack.Contains);
    }

    public static IEnumerable<Product> Search(Store store, IEnumerable<Product> products, string term) =>
        string.IsNullOrWhiteSpace(term) ? products : products.Where(p => Matches(term, p.Name, p.Sku, p.ShortDescription, store.ManufacturerById(p.ManufacturerId)?.Name ?? ""));

    public static IEnumerable<Product> Listing(Store store, int categoryId, int manufacturerId, string keyword) =>
        Search(store, (categoryId > 0 ? store.InCategory(categoryId) : store.Products.Where(p => p.Categories.Count > 0)).Where(p => manufacturerId <= 0 || p.ManufacturerId == manufacturerId), keyword);

    public static CatalogProductsModelDto Page(Store store, IEnumerable<Product> products, int orderBy, int pageNumber, int pageSize, int imageSize)
    {
        var sorted = orderBy switch
        {
            5 => products.OrderBy(p => p.Name), 6 => products.OrderByDescending(p => p.Name), 10 => products.OrderBy(p => p.Price),
            11 => products.OrderByDescending(p => p.Price), 15 => products.OrderByDescending(p => p.CreatedOn), _ => products.OrderBy(p => p.Id)
        };
        var all = sorted.ToList();
        pageSize = pageSize > 0 ? pageSize : 20;
        pageNumber = Math.Max(1, pageNumber);
        return new CatalogProductsModelDto
        {
            Products = all.Skip((pageNumber - 1) * pageSize).Take(pageSize).Select(p => Overview(store, p, imageSize)).ToList(),
            AvailableSortOptions = SortOptions.Select(o => new SelectListItemDto { Value = o.Value, Text = o.Text, Selected = o.Value == orderBy.ToString() }).ToList(),
            CurrentOrderByJson = orderBy.ToString(), NoResultMessage = all.Count == 0 ? "Nu au fost găsite produse" : "",
            PageNumber = pageNumber, PageSize = pageSize, TotalItems = all.Count, TotalPages = Math.Max(1, (all.Count + pageSize - 1) / pageSize)
        };
    }
}

/// <summary>The filter panel: options of a listing and the selections a request carries.</summary>
public static class Filters
{
    public static int SpecId(Store store, string name) => store.Products.SelectMany(p => p.Specs).Select(s => s.Name).Distinct().ToList().IndexOf(name) + 1;

    public static int SpecValueId(Store store, string name, string value) => store.Products.SelectMany(p => p.Specs).Select(s => s.Name + "\n" + s.Value).Distinct().ToList().IndexOf(name + "\n" + value) + 1;

    /// <summary>An item that carries Selected is on as the client ticked it; a manufacturer item, which carries only its state, is on when Checked.</summary>
    private static bool On(bool? selected, FilterItemState state) => selected ?? state == FilterItemState.Checked;

    public static FilterGroupModelDto Options(Store store, List<Product> products, int categoryId) => new()
    {
        PriceRangeFilter = new PriceRangeFilterModel7SpikesDto { MinPrice = products.Count > 0 ? Math.Floor(products.Min(p => p.Price)) : 0, MaxPrice = products.Count > 0 ? Math.Ceiling(products.Max(p => p.Price)) : 0, SelectedPriceRange = new() },
        InStockFilter = new InStockFilterModel7SpikesDto { Name = "În stoc", FilterItemState = FilterItemState.Unchecked },
        OnSaleFilter = new OnSaleFilterModel7SpikesDto { Name = "În promoție", FilterItemState = products.Any(p => p.OldPrice > p.Price) ? FilterItemState.Unchecked : FilterItemState.Disabled },
        ManufacturerFilter = new ManufacturerFilterModel7SpikesDto
        {
            CategoryId = categoryId,
            ManufacturerFilterItems = products.Select(p => store.ManufacturerById(p.ManufacturerId)).Where(m => m != null).Distinct().OrderBy(m => m.Name).Select(m => new ManufacturerFilterItemDto { Id = m.Id, Name = m.Name }).ToList()
        },
        AttributeFilter = new AttributeFilterModel7SpikesDto
        {
            CategoryId = categoryId,
            AttributeFilterGroups = products.SelectMany(p => p.Attributes).GroupBy(a => a.AttributeId).Select(g => new AttributeFilterGroupDto
            {
                Id = g.Key, Name = g.First().Name,
                FilterItems = g.SelectMany(a => a.Values).GroupBy(v => v.Name).Select(v => new AttributeFilterItemDto { ValueId = v.First().Id, Name = v.Key, ColorSquaresRgb = v.First().Color ?? "" }).ToList()
            }).ToList()
        },
        SpecificationFilter = new SpecificationFilterModel7SpikesDto
        {
            CategoryId = categoryId,
            SpecificationFilterGroups = products.SelectMany(p => p.Specs).GroupBy(s => s.Name).Select(g => new SpecificationFilterGroupDto
            {
                Id = SpecId(store, g.Key), Name = g.Key,
                FilterItems = g.Select(s => s.Value).Distinct().OrderBy(v => v).Select(v => new SpecificationFilterItemDto { Id = SpecValueId(store, g.Key, v), Name = v, ColorSquaresRgb = "" }).ToList()
            }).ToList()
        },
        VendorFilter = new VendorFilterModel7SpikesDto { CategoryId = categoryId, VendorFilterItems = new() }
    };

    public static IEnumerable<Product> Apply(Store store, IEnumerable<Product> products, FilteredProductsModelDto request)
    {
        if (request.PriceRangeFilterModel7Spikes is { MaxPrice: > 0 } range)
            products = products.Where(p => p.Price >= (range.SelectedPriceRange?.From ?? range.MinPrice) && p.Price <= (range.SelectedPriceRange?.To ?? range.MaxPrice));
        if (request.InStockFilterModel is { } inStock && On(inStock.Selected, inStock.FilterItemState)) products = products.Where(p => p.Stock > 0);
        if (request.OnSaleFilterModel is { } onSale && On(onSale.Selected, onSale.FilterItemState)) products = products.Where(p => p.OldPrice > p.Price);
        var brands = request.ManufacturerFiltersModel7Spikes?.ManufacturerFilterItems?.Where(m => On(null, m.FilterItemState)).Select(m => m.Id).ToList();
        if (brands is { Count: > 0 }) products = products.Where(p => brands.Contains(p.ManufacturerId));
        foreach (var group in request.AttributeFiltersModel7Spikes?.AttributeFilterGroups ?? new())
        {
            var names = (group.FilterItems ?? new()).Where(i => On(i.Selected, i.FilterItemState)).Select(i => i.Name).ToList();
            if (names.Count > 0) products = products.Where(p => p.Attributes.Any(a => a.AttributeId == group.Id && a.Values.Any(v => names.Contains(v.Name))));
        }
        foreach (var group in request.SpecificationFiltersModel7Spikes?.SpecificationFilterGroups ?? new())
        {
            var ids = (group.FilterItems ?? new()).Where(i => On(i.Selected, i.FilterItemState)).Select(i => i.Id).ToList();
            if (ids.Count > 0) products = products.Where(p => p.Specs.Any(s => ids.Contains(SpecValueId(store, s.Name, s.Value))));
        }
        return products;
    }

    /// <summary>The request's filter selections echoed back as the JSON strings the filter page reads (default JSON names).</summary>
    public static ProductsModelDto States(Store store, FilteredProductsModelDto request)
    {
        FilterItemState State(bool on, FilterItemState state) => on ? FilterItemState.Checked : state == FilterItemState.Checked ? FilterItemState.Unchecked : state;
        if (request.InStockFilterModel is { } inStock) { inStock.Selected = On(inStock.Selected, inStock.FilterItemState); inStock.FilterItemState = State(inStock.Selected, inStock.FilterItemState); }
        if (request.OnSaleFilterModel is { } onSale) { onSale.Selected = On(onSale.Selected, onSale.FilterItemState); onSale.FilterItemState = State(onSale.Selected, onSale.FilterItemState); }
        foreach (var item in request.ManufacturerFiltersModel7Spikes?.ManufacturerFilterItems ?? new()) item.FilterItemState = State(On(null, item.FilterItemState), item.FilterItemState);
        foreach (var item in request.AttributeFiltersModel7Spikes?.AttributeFilterGroups?.SelectMany(g => g.FilterItems ?? new()) ?? Enumerable.Empty<AttributeFilterItemDto>())
        { item.Selected = On(item.Selected, item.FilterItemState); item.FilterItemState = State(item.Selected, item.FilterItemState); }
        foreach (var item in request.SpecificationFiltersModel7Spikes?.SpecificationFilterGroups?.SelectMany(g => g.FilterItems ?? new()) ?? Enumerable.Empty<SpecificationFilterItemDto>())
        { item.Selected = On(item.Selected, item.FilterItemState); item.FilterItemState = State(item.Selected, item.FilterItemState); }
        return new ProductsModelDto
        {
        AttributeFilterModel7SpikesJson = Serialize(request.AttributeFiltersModel7Spikes), InStockFilterModel7SpikesJson = Serialize(request.InStockFilterModel),
        ManufacturerFilterModel7SpikesJson = Serialize(request.ManufacturerFiltersModel7Spikes), OnSaleFilterModel7SpikesJson = Serialize(request.OnSaleFilterModel),
        SpecificationFilterModel7SpikesJson = Serialize(request.SpecificationFiltersModel7Spikes)
        };
    }

    private static string Serialize(object model) => model == null ? null : JsonSerializer.Serialize(model, model.GetType());
}

/// <summary>JCarousel widgets: products, brands or categories, from the seed or from the context (related, bought together, cart).</summary>
public static class Carousels
{
    public static JCarouselsModelDto Dto(Store store, Carousel carousel, int productId, Customer customer, int imageSize)
    {
        var product = store.ProductById(productId);
        var productIds = carousel.Source switch
        {
            "related" => product?.Related ?? new(),
            "also_purchased" => store.Orders.Where(o => o.Lines.Any(l => l.ProductId == productId)).SelectMany(o => o.Lines).Select(l => l.ProductId).Where(id => id != productId).Distinct().ToList(),
            "cart" => customer.Cart.SelectMany(i => store.ProductById(i.ProductId)?.Related ?? new()).Where(id => customer.Cart.All(i => i.ProductId != id)).Distinct().ToList(),
            "new" => store.Products.Where(p => p.MarkAsNew).Select(p => p.Id).ToList(),
            "on_sale" => store.Products.Where(p => p.OldPrice > p.Price).Select(p => p.Id).ToList(),
            "products" => carousel.Ids,
            _ => new()
        };
        var items = carousel.Source == "manufacturers"
            ? carousel.Ids.Select(store.ManufacturerById).Where(m => m != null).Select(m => Item(manufacturer: Catalog.ManufacturerDto(store, m, imageSize)))
            : carousel.Source == "categories"
                ? carousel.Ids.Select(store.CategoryById).Where(x => x != null).Select(x => Item(category: new SubCategoryModelDto { Id = x.Id, Name = x.Name, SeName = x.SeName, NumberOfProducts = store.InCategory(x.Id).Count(), PictureModel = Pictures.Of(store, x.SeName, imageSize) }))
                : productIds.Select(store.ProductById).Where(p => p != null).Select(p => Item(product: Catalog.Overview(store, p, imageSize)));
        return new JCarouselsModelDto
        {
            DataSourceTypeClass = carousel.Source, GeneralSettings = new JCarouselGeneralSettingsModelDto { Enable = true },
            Settings = new JCarouselSettingsModelDto
            {
                Name = carousel.Title, Title = carousel.Title, DataSourceType = carousel.Source,
                JCarouselEntitySettings = new JCarouselEntitySettingsModelDto { NumberOfItems = 12, NumberOfVisibleItems = 2, Skin = "default", ScrollItems = 1, LoopItems = true, AnimationSpeed = "normal", NavigationArrows = true, ShowTitle = true, ProductImageSize = imageSize, FrameColor = "#FFFFFF" }
            },
            Items = items.Take(12).ToList()
        };
    }

    // Every item carries all four models (the client reads each one's name), with only one named.
    private static JCarouselItemModelDto Item(ProductOverviewModelDto product = null, SubCategoryModelDto category = null, ManufacturerModelDto manufacturer = null) => new()
    {
        ProductOverviewModel = product ?? new ProductOverviewModelDto { Name = "", ProductPrice = new ProductOverviewProductPriceModelDto(), DefaultPictureModel = new PictureModelDto(), ReviewOverviewModel = new ProductReviewOverviewModelDto() },
        CategoryModel = category ?? new SubCategoryModelDto { Name = "", PictureModel = new PictureModelDto() },
        ManufacturerModel = manufacturer ?? new ManufacturerModelDto { Name = "", PictureModel = new PictureModelDto() },
        VendorModel = new VendorModelDto { Name = "", PictureModel = new PictureModelDto() }
    };
}

public static class Oney
{
    public const string LegalMentions = "Plată în rate prin Oney, cu un cost de 1,5% (3 rate) sau 2,2% (4 rate) din valoarea comenzii.";

    public static ProductDetailsInstallmentDataModelDto Plan(decimal price, int count)
    {
        var total = Math.Round(price * (count == 3 ? 1.015m : 1.022m), 2);
        var each = Math.Round(total / count, 2);
        return new ProductDetailsInstallmentDataModelDto
        {
            InstallmentNumbers = count, TotalCost = total, DownPayment = total - each * (count - 1), RemainingInstallmentPayments = Enumerable.Repeat(each, count - 1).ToList()
        };
    }
}
