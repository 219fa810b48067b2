// Stand-in for the shop's server: settings, server time, language, topics, stories, URL records, partners, service sheets, contact, newsletter, notifications, tracking events, logs, company lookup.
using System;
using System.Globalization;
using static StoreServer.Api;

namespace StoreServer;

public static class RoutesCommon
{
    public static void Map(WebApplication app)
    {
        var store = app.Services.GetService(typeof(Store)) as Store;

        app.MapPost(B + "Settings/GetSettings", (HttpContext c) => Admin(c, _ =>
            J((Body<List<string>>(c) ?? new()).Where(store.Settings.ContainsKey).Distinct().ToDictionary(n => n, n => store.Settings[n]))));
        app.MapPost(B + "Settings/GetVersionSettings", (HttpContext c) => Admin(c, _ =>
        {
            var setting = store.UpdateSettings.FirstOrDefault(u => u.Store == QInt(c, "store")) ?? new UpdateSetting();
            return J(new BackendSettingsModelDto { MandatoryUpdateBuildNumber = setting.Mandatory, OptionalUpdateBuildNumber = setting.Optional });
        }));
        app.MapGet(F + "Common/ServerTime", (HttpContext c) => Customer(c, _ => J(DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture))));
        app.MapPost(F + "Common/SetLanguage/{languageId:int}", (HttpContext c, int languageId) => Customer(c, customer =>
        {
            if (languageId is not (1 or 2)) return Status(404);
            customer.LanguageId = languageId;
            return J(new { redirect_url = Q(c, "returnUrl") ?? "/" });
        }));
        app.MapPost(F + "Common/ContactUsSend", (HttpContext c) => Customer(c, _ =>
        {
            var model = Body<ContactUsModelDto>(c) ?? new ContactUsModelDto();
            var valid = !string.IsNullOrWhiteSpace(model.FullName) && (model.Email ?? "").Contains('@') && !string.IsNullOrWhiteSpace(model.Enquiry);
            if (valid) store.Messages.Add($"contact|{model.FullName}|{model.Email}|{model.Enquiry}");
            return J(model with { SuccessfullySent = valid, Result = valid ? "Mesajul a fost trimis" : "Completați numele, e-mailul și mesajul" });
        }));

        app.MapGet(F + "Topic/GetTopicDetails/{topicId:int}", (HttpContext c, int topicId) => Customer(c, _ =>
            store.Topics.FirstOrDefault(t => t.Id == topicId) is { } topic ? J(TopicDto(topic)) : Status(404)));
        app.MapGet(F + "Stories/GetStoryPeriod", (HttpContext c) => Customer(c, _ => Results.Text(store.StoryPeriodHours.ToString(CultureInfo.InvariantCulture))));
        app.MapGet(F + "Stories/GetStories", (HttpContext c) => Customer(c, _ => J(new StoriesModelDto
        {
            Period = store.StoryPeriodHours,
            Stories = store.Stories.Where(s => s.Start <= DateTime.UtcNow && DateTime.UtcNow <= s.End).Select(s => new StoryModelDto
            {
                Id = s.Id, PictureUrl = store.Picture(s.Picture), EntityTypeId = (int)Enum.Parse<CoreDomain.EntityType>(s.EntityType), EntityId = s.EntityId, TargetUrl = s.TargetUrl,
                ActionId = (int)Enum.Parse<CoreDomain.Action>(s.Action), Published = true, StartDate = s.Start, EndDate = s.End, ButtonColor = s.ButtonColor, TextColor = s.TextColor
            }).ToList()
        })));
        app.MapGet(F + "UrlRecord/GetBySlug", (HttpContext c) => Customer(c, _ =>
        {
            var slug = (Q(c, "slug") ?? "").Trim('/').Split('?')[0];
            (string Name, int Id) entity = store.Products.FirstOrDefault(p => p.SeName == slug) is { } p ? ("Product", p.Id)
                : store.Categories.FirstOrDefault(x => x.SeName == slug) is { } cat ? ("Category", cat.Id)
                : store.Manufacturers.FirstOrDefault(m => m.SeName == slug) is { } m ? ("Manufacturer", m.Id)
                : store.Topics.FirstOrDefault(t => t.SeName == slug) is { } t ? ("Topic", t.Id) : (null, 0);
            return entity.Name == null ? Status(404) : J(new UrlRecordDto { Id = entity.Id, EntityId = entity.Id, EntityName = entity.Name, Slug = slug });
        }));

        app.MapGet(P + "Partner/Landing", (HttpContext c) => Customer(c, _ => J(new PartnerLandingModelDto
        {
            Partners = store.Partners.Select(p => PartnerDto(store, p)).ToList(),
            PartnerCategories = store.Partners.GroupBy(p => p.Category).Select(g => new PartnerCategoryModelDto { Name = g.Key, Partners = g.Select(p => PartnerDto(store, p)).ToList() }).ToList()
        })));
        app.MapGet(P + "Partner/PartnerDetails", (HttpContext c) => Customer(c, _ =>
            store.Partners.FirstOrDefault(p => p.Id == QInt(c, "id")) is { } partner ? J(PartnerDetails(store, partner)) : Status(404)));
        app.MapPost(P + "Partner/PartnerApply", (HttpContext c) => Customer(c, _ =>
        {
            var apply = Body<PartnerApplyModelDto>(c) ?? new PartnerApplyModelDto();
            if (store.Partners.FirstOrDefault(p => p.Id == apply.PartnerId) is not { } partner) return Status(404);
            if (string.IsNullOrWhiteSpace(apply.FirstName) || !(apply.Email ?? "").Contains('@')) return J(PartnerDetails(store, partner) with { Apply = apply });
            partner.Applications.Add($"{apply.FirstName} {apply.LastName}|{apply.Email}|{apply.PhoneNumber}");
            var details = PartnerDetails(store, partner);
            details.CustomProperties["HideForm"] = true;
            details.CustomProperties["Result"] = "Cererea a fost trimisă";
            return J(details);
        }));

        app.MapGet(F + "Service/GetServiceSheet", (HttpContext c) => Customer(c, customer => J(ServiceSheet(store, customer))));
        app.MapPost(F + "Service/CreateServiceSheet", (HttpContext c) => Customer(c, customer =>
        {
            var sheet = Body<ServiceSheetModelDto>(c);
            if (sheet == null || string.IsNullOrWhiteSpace(sheet.CustomerName) || string.IsNullOrWhiteSpace(sheet.CustomerPhoneNumber) || string.IsNullOrWhiteSpace(sheet.ProductModel)) return Status(400);
            sheet = sheet with { Id = store.NewId() };
            store.Messages.Add($"service|{sheet.Id}|{sheet.CustomerName}|{sheet.ProductManufacturer} {sheet.ProductModel}");
            return J(sheet);
        }));

        app.MapGet(F + "Newsletter/SubscribeNewsletter", (HttpContext c) => Customer(c, _ =>
        {
            if (store.ByEmail(Q(c, "email")) is not { } subscriber) return Status(400);
            subscriber.Newsletter = Q(c, "subscribe") == "true";
            return J(subscriber.Newsletter ? "Abonarea a fost înregistrată" : "Abonarea a fost anulată");
        }));
        var installations = new Dictionary<string, DeviceInstallationDto>();
        app.MapPost(F + "NotificationToken/UpdateInstallation", (HttpContext c) => Customer(c, _ =>
        {
            var device = Body<DeviceInstallationDto>(c);
            if (string.IsNullOrWhiteSpace(device?.InstallationId)) return Status(400);
            installations[device.InstallationId] = device;
            return J("ok");
        }));
        app.MapDelete(F + "NotificationToken/DeleteInstallation", (HttpContext c) => Customer(c, _ => installations.Remove(Q(c, "deviceId") ?? "") ? J("ok") : Status(404)));
        app.MapPost(F + "ApiFacebookConversions/SendEvent", (HttpContext c) => Customer(c, customer =>
        {
            var conversion = Body<ConversionsApiDto>(c);
            if (conversion == null) return Status(400);
            store.Events.Add($"{conversion.EventType}|{customer.Id}|{conversion.AdditionalData}");
            return J("ok");
        }));
        app.MapPost(B + "Logging/Insert", (HttpContext c) => Admin(c, _ =>
        {
            var log = Body<LogDto>(c);
            if (log == null) return Status(400);
            store.Logs.Add($"{log.LogLevel}|{log.IpAddress}|{log.ShortMessage}");
            return J(new { id = store.Logs.Count });
        }));
        app.MapGet("/getcompanydetails/{vat}", (HttpContext c, string vat) => Customer(c, _ =>
        {
            // Parsed by the client with default options, so the DTO's own camelCase names apply.
            var company = store.Companies.FirstOrDefault(x => string.Equals(x.VatNumber, vat.Trim(), StringComparison.OrdinalIgnoreCase));
            return Results.Json(company == null ? new CompanyDetailsDto { Error = new() { "Firma nu a fost găsită" } } : new CompanyDetailsDto
            {
                Name = company.Company, RegistrationNumber = company.RegistrationNumber, Address = $"{company.Address1} {company.StreetNumber}", ZipPostalCode = company.Zip,
                StateProvince = store.StateName(company.StateId), PhoneNumber = company.Phone
            }, statusCode: company == null ? 404 : 200);
        }));
    }

    public static TopicModelDto TopicDto(Topic topic) => new()
    {
        Id = topic.Id, SeName = topic.SeName, Title = topic.Title, Body = topic.Body, ButtonColor = topic.ButtonColor ?? "", FontColor = topic.FontColor ?? "", Actions = topic.Actions
    };

    private static PartnerModelDto PartnerDto(Store store, Partner partner) =>
        new() { Id = partner.Id, Name = partner.Name, SeName = partner.SeName, PictureModel = Pictures.Of(store, partner.SeName, 0) };

    private static PartnerDetailsModelDto PartnerDetails(Store store, Partner partner) => new()
    {
        Name = partner.Name, SeName = partner.SeName, Description = partner.Description, PartnerCategory = partner.Category, PictureModel = Pictures.Of(store, partner.SeName, 0),
        Address = new CoreAddressDto(), Apply = new PartnerApplyModelDto { PartnerId = partner.Id, SeName = partner.SeName }
    };

    private static ServiceSheetModelDto ServiceSheet(Store store, Customer customer)
    {
        var sheet = new ServiceSheetModelDto
        {
            CustomerName = $"{customer.FirstName} {customer.LastName}".Trim(), CustomerEmail = customer.Email ?? "", CustomerPhoneNumber = customer.Phone,
            AvailableStateProvinces = store.Countries.SelectMany(x => x.States).Select(s => new SelectListItemDto { Text = s.Name, Value = s.Id.ToString() }).ToList(),
            AvailableProductAccessories = new[] { "Încărcător", "Cablu", "Cutie originală" }.Select(a => new SelectListItemDto { Text = a, Value = a }).ToList(),
            AvailableProductDefectives = new[] { "Nu pornește", "Ecran spart", "Nu se încarcă" }.Select(a => new SelectListItemDto { Text = a, Value = a }).ToList()
        };
        foreach (var flag in typeof(ServiceSheetModelDto).GetProperties().Where(p => p.PropertyType == typeof(bool) && (p.Name.EndsWith("Enabled") || p.Name is "CustomerNameRequired" or "CustomerPhoneNumberRequired" or "ProductModelRequired")))
            flag.SetValue(sheet, true);
        return sheet;
    }
}
