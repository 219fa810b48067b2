/*
 * Central table of the API client's settings: the service base address and an IP-lookup address,
 * both overridable through environment variables, plus two HTTP status codes, three response
 * header names and the relative endpoint paths grouped by feature area. Every member is a static
 * expression-bodied property, so each read recomputes its value and the environment variables are
 * looked up again on every access. Paths carry no leading slash, and those holding {0}, {1}…
 * placeholders are composite format strings whose arguments must be supplied in placeholder order,
 * for example through string.Format.
 */
using System.Net;

namespace DalvoZo.Core.ApiClient;

/// <summary>
/// Has no fields, so there is no shared state to set up and no required call order before reading
/// any member.
/// </summary>
public static class ApiDefaults
{
    #region Public Properties

    public static string BaseApiUrl => System.Environment.GetEnvironmentVariable("DALVOZO_API_URL")?.TrimEnd('/') ?? @"https://shop.example";

    /// <summary>
    /// Unlike BaseApiUrl, the override is returned untrimmed. The default already carries its query
    /// string (format=json), so an override has to be a complete request URL, not a base that
    /// something is appended to.
    /// </summary>
    public static string IpifyApiUrl => System.Environment.GetEnvironmentVariable("DALVOZO_IPIFY_URL") ?? @"https://api.ipify.org?format=json";

    /// <summary>
    /// Evaluates to 410 (Gone). Because this is a get-only property and not a const, it cannot
    /// appear in a switch case label or an attribute argument; compare against it with == instead.
    /// </summary>
    public static HttpStatusCode ClientExceptionStatusCode => HttpStatusCode.Gone;

    /// <summary>
    /// RedirectKeepVerb is the enum name for 307 and shares that numeric value with
    /// HttpStatusCode.TemporaryRedirect. A 307 response therefore equals this value whichever of
    /// the two names produced it.
    /// </summary>
    public static HttpStatusCode StoreClosedStatusCode => HttpStatusCode.RedirectKeepVerb;

    /// <summary>
    /// Header names are returned exactly as written; lookups through System.Net.Http header
    /// collections ignore case, so only the spelling has to match.
    /// </summary>
    public static string IsBlackFridayHeaderName => "IsBlackFriday";

    public static string ServerTimeHeaderName => "ServerTime";

    public static string BlackFridayCounterExpireDateHeaderName => "BlackFridayCounterExpireDate";

    #endregion Public Properties

    #region Public Constants

    #region Authentication

    /// <summary>
    /// The paths from here on are relative to BaseApiUrl. The verbatim @ prefix changes nothing in
    /// them, since none contain a backslash.
    /// </summary>
    public static string AuthenticateEndpoint => @"api-frontend/CoreAuthenticate/GetAdvancedToken";

    public static string ExternalAuthenticateEndpoint => @"api-frontend/CoreAuthenticate/ExternalAuthenticate";

    #endregion Authentication

    #region Back In Stock

    public static string CustomerSubscriptionsEndpoint => @"api-frontend/BackInStockSubscription/CustomerSubscriptions";

    /// <summary>
    /// Takes one argument: string.Format(SubscripePopupGetEndpoint, 57) gives
    /// "api-frontend/BackInStockSubscription/SubscribePopup/57". The POST variant below uses a
    /// different final segment (SubscribePopupPOST), not the same path with another verb.
    /// </summary>
    public static string SubscripePopupGetEndpoint => @"api-frontend/BackInStockSubscription/SubscribePopup/{0}";

    public static string SubscribePopupPostEndpoint => @"api-frontend/BackInStockSubscription/SubscribePopupPOST/{0}";

    /// <summary>
    /// The write counterpart of CustomerSubscriptionsEndpoint is a separate path with a POST
    /// suffix, the same pattern as the popup pair above.
    /// </summary>
    public static string CustomerSubscriptionsPostEndpoint => @"api-frontend/BackInStockSubscription/CustomerSubscriptionsPOST";

    #endregion Back In Stock

    #region Cards

    public static string GetCustomerCardsEndpoint => @"api-frontend/Customer/Cards";

    public static string DeleteCardEndpoint => @"api-frontend/Customer/DeleteCard";

    #endregion Cards

    #region Catalog

    /// <summary>
    /// Needs two arguments in order: string.Format(GetCategoryEndpoint, 12, 3) gives
    /// "api-frontend/Catalog/GetAdvancedCategory/12/3". Passing only one argument makes
    /// string.Format throw FormatException.
    /// </summary>
    public static string GetCategoryEndpoint => @"api-frontend/Catalog/GetAdvancedCategory/{0}/{1}";

    public static string GetCatalogRootEndpoint => @"api-frontend/Catalog/GetAdvancedCatalogRoot";

    /// <summary>
    /// This path and the next sit under api-elasticsearch instead of api-frontend, so they share
    /// only the base address with the catalog calls around them.
    /// </summary>
    public static string SearchTermAutoCompleteEndpoint => @"api-elasticsearch/ElasticSearch/SearchTermAutoComplete";

    public static string SearchProductsEndpoint => @"api-elasticsearch/ElasticSearch/SearchProducts";

    public static string GetProductShippingMethodsEndpoint => @"api-frontend/Catalog/GetProductShippingMethods";

    #endregion Catalog

    #region Checkout

    public static string CheckoutCompletedEndpoint => @"api-frontend/Checkout/Completed/";

    public static string OpcConfirmOrderEndpoint => @"api-frontend/Checkout/OpcConfirmOrder";

    public static string OpcCompleteRedirectionEndpoint => @"api-frontend/Checkout/OpcCompleteRedirectionPayment";

    /// <summary>
    /// The CoreOpc* paths that follow hold no placeholders. Whatever identifies the checkout step
    /// travels outside the URL path.
    /// </summary>
    public static string CoreOnePageCheckoutEndpoint => @"api-frontend/Checkout/CoreOnePageCheckout";

    public static string CoreOpcSaveBillingEndpoint => @"api-frontend/Checkout/CoreOpcSaveBilling";

    public static string CoreOpcSaveShippingEndpoint => @"api-frontend/Checkout/CoreOpcSaveShipping";

    public static string CoreOpcSaveShippingMethodEndpoint => @"api-frontend/Checkout/CoreOpcSaveShippingMethod";

    public static string CoreOpcSavePaymentMethodEndpoint => @"api-frontend/Checkout/CoreOpcSavePaymentMethod";

    #endregion Checkout

    #region Company details

    /// <summary>
    /// The only path in this class without an "api-" service prefix, so it resolves directly under
    /// BaseApiUrl; it takes one argument.
    /// </summary>
    public static string GetCompanyDetailsEndpoint => @"getcompanydetails/{0}";

    #endregion Company details

    #region Country

    public static string GetStateProvincesByCountryIdEndpoint => @"api-frontend/Country/GetStatesByCountryId/{0}";

    /// <summary>
    /// Three placeholders: string.Format(GetCitiesByStateProvinceEndpoint, 5, 1, 0) yields
    /// "api-frontend/Country/GetCitiesByStateProvinceId/5/1/0". The argument order must follow the
    /// server route.
    /// </summary>
    public static string GetCitiesByStateProvinceEndpoint => @"api-frontend/Country/GetCitiesByStateProvinceId/{0}/{1}/{2}";

    /// <summary>
    /// Also takes three arguments, while the zip-code lookup below takes only two. Each level of
    /// this address chain has its own argument count.
    /// </summary>
    public static string GetStreetsByCityIdEndpoint => @"api-frontend/Country/GetStreetsByCityId/{0}/{1}/{2}";

    public static string GetZipPostalCodeByStreetIdEndpoint => @"api-frontend/Country/GetZipPostalCodeByStreetId/{0}/{1}";

    #endregion Country

    #region Custom Forms

    public static string GetCustomFormByWidgetZoneEndpoint => @"api-frontend/CustomForms/GetFormByWidgetZone";

    public static string SubmitCustomFormEndpoint => @"api-frontend/CustomForms/SubmitForm/{0}";

    #endregion Custom Forms

    #region Customer

    #region Password recovery

    public static string PasswordRecoverySendEndpoint => @"api-frontend/Customer/PasswordRecoverySend";

    public static string PasswordRecoveryConfirmEndpoint => @"api-frontend/Customer/PasswordRecoveryConfirm";

    public static string PasswordRecoveryConfirmPostEndpoint => @"api-frontend/Customer/PasswordRecoveryConfirmPOST";

    #endregion Password recovery

    #region Register

    /// <summary>
    /// Shares its path with RegisterEndpoint; only the query string differs.
    /// </summary>
    public static string PrepareRegisterModelEndpoint => @"api-frontend/Customer/Register";

    /// <summary>
    /// Carries a fixed query, returnUrl=%2F, where %2F is the percent-encoded '/'. Because the
    /// string already contains '?', any extra parameter must be joined with '&amp;', not '?'.
    /// </summary>
    public static string RegisterEndpoint => @"api-frontend/Customer/Register?returnUrl=%2F";

    /// <summary>
    /// Lives under api-backend, unlike the api-frontend paths around it.
    /// </summary>
    public static string GetCustomerByGuidEndpoint => @"api-backend/Customer/GetCustomerByGuid";

    #endregion Register

    #region Addresses

    public static string GetCustomerAddressesEndpoint => @"api-frontend/Customer/Addresses";

    /// <summary>
    /// One argument: string.Format(DeleteCustomerAddressEndpoint, 8) gives
    /// "api-frontend/Customer/AddressDelete/8".
    /// </summary>
    public static string DeleteCustomerAddressEndpoint => @"api-frontend/Customer/AddressDelete/{0}";

    public static string AddCustomerNewAddressEndpoint => @"api-frontend/Customer/CoreAddressAdd";

    /// <summary>
    /// Its final segment is AddressAdd, while AddCustomerNewAddressEndpoint uses CoreAddressAdd.
    /// The two are distinct routes, so renaming one does not update the other.
    /// </summary>
    public static string GetCustomerNewAddressEndpoint => @"api-frontend/Customer/AddressAdd";

    public static string GetCustomerEditAddressEndpoint => @"api-frontend/Customer/AddressEdit/{0}";

    /// <summary>
    /// Like its edit counterpart above, it takes the address identifier as its single argument, but
    /// the route segment is CoreAddressEdit rather than AddressEdit.
    /// </summary>
    public static string PutCustomerEditAddressEndpoint => @"api-frontend/Customer/CoreAddressEdit/{0}";

    #endregion Addresses

    #region Profile

    public static string CustomerInfoEndpoint => @"api-frontend/Customer/Info";

    public static string ChangePasswordEndpoint => @"api-frontend/Customer/ChangePassword";

    public static string GdprToolsExportEndpoint => @"api-frontend/Customer/GdprToolsExport";

    public static string GdprToolsDeleteEndpoint => @"api-frontend/Customer/GdprToolsDelete";

    #endregion Profile

    #endregion Customer

    #region Common

    /// <summary>
    /// One argument, inserted as the last path segment.
    /// </summary>
    public static string SetLanguageEndpoint => @"api-frontend/Common/SetLanguage/{0}";

    public static string ContactUsSendEndpoint => @"api-frontend/Common/ContactUsSend";

    public static string GetServerTimeUtcEndpoint => @"api-frontend/Common/ServerTime";

    #endregion Common

    #region Gifts

    public static string GetGiftsEndpoint => @"api-frontend/Gifts/CartGifts";

    public static string SelectGiftEndpoint => @"api-frontend/Gifts/SelectGift";

    #endregion Gifts

    #region Geniuss Lockers

    /// <summary>
    /// Grouped with lockers, but all three paths live under the Checkout controller.
    /// </summary>
    public static string GetCitiesByStateProvinceIdForLockersEndpoint => @"api-frontend/Checkout/GetCitiesByStateProvinceIdForLockers";

    public static string GetLockersEndpoint => @"api-frontend/Checkout/GetLockers";

    public static string SaveLockerEndpoint => @"api-frontend/Checkout/SaveLocker";

    #endregion Geniuss Lockers

    #region Logging

    /// <summary>
    /// An api-backend path; the settings paths further down share this prefix.
    /// </summary>
    public static string InsertLogEndpoint => @"api-backend/Logging/Insert";

    #endregion Logging

    #region Manufactuer

    public static string GetManufactuerEndpoint => @"api-frontend/Catalog/GetManufacturer/{0}";

    /// <summary>
    /// Both manufacturer paths take one argument.
    /// </summary>
    public static string GetAllManufacturersEndpoint => @"api-frontend/Catalog/AdvancedManufacturerAll/{0}";

    #endregion Manufactuer

    #region Newsletters

    public static string SubscribeNewsletterEndpoint => @"api-frontend/Newsletter/SubscribeNewsletter";

    #endregion Newsletters

    #region Notifications

    public static string NotificationsUpdateIntallationEndpoint => @"api-frontend/NotificationToken/UpdateInstallation";

    public static string NotificationsDeleteIntallationEndpoint => @"api-frontend/NotificationToken/DeleteInstallation";

    #endregion Notifications

    #region Oney

    public static string LegalMentionsEndpoint => @"api-frontend/Oney/LegalMentions";

    public static string PriceValueTresholdEndpoint => @"api-frontend/Oney/PriceValueThresholds";

    public static string ProductInstallmentsEndpoint => @"api-frontend/Oney/ProductInstallments";

    public static string CheckoutInstallmentsEndpoint => @"api-frontend/Oney/CheckoutInstallments";

    public static string SelectInstallmentEndpoint => @"api-frontend/Oney/SelectInstallment";

    #endregion Oney

    #region Order

    public static string CancelOrderEndpoint => @"api-frontend/Order/CancelOrder";

    public static string CustomerOrdersEndpoint => @"api-frontend/Order/CustomerOrders";

    public static string CustomerRewardPointsEndpoint => @"api-frontend/Order/CustomerRewardPoints";

    /// <summary>
    /// The argument is inserted as a path segment, so it must already be in a form that is valid
    /// inside a URL path.
    /// </summary>
    public static string DownloadInvoiceEndpoint => @"api-frontend/Order/DownloadInvoice/{0}";

    public static string OrderDetailsEndpoint => @"api-frontend/Order/Details/{0}";

    public static string ReorderEndpoint => @"api-frontend/Order/ReOrder/{0}";

    public static string RetryPaymentEndpoint => @"api-frontend/Order/RePostPayment/{0}";

    #endregion Order

    #region Partners

    /// <summary>
    /// These three paths use the api-partners prefix, separate from api-frontend.
    /// </summary>
    public static string PartnerLandingEndpoint => @"api-partners/Partner/Landing";

    public static string PartnerDetailsEndpoint => @"api-partners/Partner/PartnerDetails";

    public static string PartnerApplyEndpoint => @"api-partners/Partner/PartnerApply";

    #endregion Partners

    #region Product

    public static string GetProductDetailsEndpoint => @"api-frontend/Product/GetAdvancedProductDetails";

    public static string ProductReviewsEndpoint => @"api-frontend/Product/ProductReviews/{0}";

    public static string ProductReviewsAddEndpoint => @"api-frontend/Product/ProductReviewsAdd/{0}";

    public static string SetProductReviewHelpfulnessEndpoint => @"api-frontend/Product/SetProductReviewHelpfulness/{0}";

    public static string CustomerProductReviewsEndpoint => @"api-frontend/Product/CustomerProductReviews";

    /// <summary>
    /// One argument, appended as the final segment.
    /// </summary>
    public static string NewProductsEndpoint => @"api-frontend/Product/AdvancedNewProducts/{0}";

    /// <summary>
    /// Two placeholders: string.Format(CorrelatedProductsEndpoint, 42, 6) gives
    /// "api-frontend/CorrelatedProductsApi/GetCorrelatedProducts/42/6".
    /// </summary>
    public static string CorrelatedProductsEndpoint => @"api-frontend/CorrelatedProductsApi/GetCorrelatedProducts/{0}/{1}";

    public static string AddProductToCompareListEndpoint => @"api-frontend/Product/AddProductToCompareList/{0}";

    public static string RemoveProductFromCompareListEndpoint => @"api-frontend/Product/RemoveProductFromCompareList/{0}";

    public static string CompareProductsEndpoint => @"api-frontend/Product/CompareProducts";

    public static string ClearCompareProductsListEndpoint => @"api-frontend/Product/ClearCompareList";

    /// <summary>
    /// Listed under Product, but the route sits under the Sundries controller.
    /// </summary>
    public static string ProductStockEndpoint => @"api-frontend/Sundries/GetStockQuantityMessage/{0}";

    public static string GetReviewNotificationEndpoint => @"api-frontend/ReviewNotificationApi/GetReviewForProduct/{0}";

    #region Connect

    /// <summary>
    /// None of the four paths in this group take placeholders.
    /// </summary>
    public static string ConnectSubscribeEndpoint => @"api-frontend/Product/Subscribe";

    public static string ConnectContinueResubscribeEndpoint => @"api-frontend/Product/ContinueResubscribe";

    public static string ConnectCancelResubscribeEndpoint => @"api-frontend/Product/CancelResubscribe";

    public static string ConnectRetrySubscriptionPaymentEndpoint => @"api-frontend/Product/RetrySubscriptionPayment";


    #endregion Connect

    #endregion Product

    #region Return requests

    /// <summary>
    /// Both return-request paths sit under GuestReturnRequest and take no arguments.
    /// </summary>
    public static string FindOrderEndpoint => @"api-frontend/GuestReturnRequest/FindOrder";

    public static string ReturnRequestEndpoint => @"api-frontend/GuestReturnRequest/ReturnRequest";

    #endregion Return requests

    #region Service

    public static string GetServiceSheetEndpoint => @"api-frontend/Service/GetServiceSheet";

    public static string CreateServiceSheetEndpoint => @"api-frontend/Service/CreateServiceSheet";

    #endregion Service

    #region Settings

    /// <summary>
    /// Both settings paths use api-backend rather than api-frontend.
    /// </summary>
    public static string GetSettingsEndpoint => @"api-backend/Settings/GetSettings";

    public static string GetUpdateSettingsEndpoint => @"api-backend/Settings/GetVersionSettings";

    #endregion Settings

    #region Seven Spikes

    /// <summary>
    /// Four placeholders, filled in order as {0} through {3}. With fewer arguments, string.Format
    /// throws FormatException.
    /// </summary>
    public static string GetFilterOptionsEndpoint => @"api-sevenspikes/AjaxFilters/GetFilterOptions/{0}/{1}/{2}/{3}";

    public static string GetFilteredProductsEndpoint => @"api-sevenspikes/AjaxFilters/GetFilteredProducts/{0}";

    public static string GetAnywhereSlidersByWidgetZonesEndpoint => @"api-sevenspikes/AnywhereSliders/GetByWidgetZones";

    /// <summary>
    /// Five placeholders, the most of any path here. For example,
    /// string.Format(GetHtmlByWidgetZoneEndpoint, "home", 1, 2, 3, 4) yields
    /// "api-sevenspikes/HtmlWidgets/GetByWidgetZone/home/1/2/3/4".
    /// </summary>
    public static string GetHtmlByWidgetZoneEndpoint => @"api-sevenspikes/HtmlWidgets/GetByWidgetZone/{0}/{1}/{2}/{3}/{4}";

    /// <summary>
    /// This and the next path each take two arguments.
    /// </summary>
    public static string GetJCarouselsByWidgetsZonesEndpoint => @"api-sevenspikes/JCarousel/GetByWidgetZones/{0}/{1}";

    public static string GetSaleOfTheDayByWidgetZoneEndpoint => @"api-sevenspikes/SaleOfTheDay/GetByWidgetZone/{0}/{1}";

    public static string GetProductAttachmentsEndpoint => @"api-sevenspikes/Attachments/GetProductAttachments/{0}";

    #endregion Seven Spikes

    #region ShoppingCart

    public static string GetShoppingCartItemsCountEndpoint => @"api-frontend/ShoppingCart/GetShoppingCartItemsCount";

    public static string AddProductToCartFromDetailsEndpoint => @"api-frontend/ShoppingCart/AddProductToCartFromDetails/{0}";

    /// <summary>
    /// One argument, inserted as the last segment of the cart route.
    /// </summary>
    public static string GetShoppingCartEndpoint => @"api-frontend/ShoppingCart/AdvancedCart/{0}";

    public static string CheckoutAttributeChangeEndpoint => @"api-frontend/ShoppingCart/CheckoutAttributeChange";

    public static string UpdateCartEndpoint => @"api-frontend/ShoppingCart/UpdateCart";

    public static string ApplyDiscountCouponEndpoint => @"api-frontend/ShoppingCart/ApplyDiscountCoupon";

    /// <summary>
    /// Coupon apply and remove are separate paths with no placeholders.
    /// </summary>
    public static string RemoveDiscountCouponEndpoint => @"api-frontend/ShoppingCart/RemoveDiscountCoupon";

    #endregion ShoppingCart

    #region Stories

    public static string GetStoriesEndpoint => @"api-frontend/Stories/GetStories";

    /// <summary>
    /// Same controller as GetStoriesEndpoint, but a distinct action segment, GetStoryPeriod.
    /// </summary>
    public static string GetStoriesDisplayFrequencyEndpoint => @"api-frontend/Stories/GetStoryPeriod";

    #endregion Stories

    #region Sundries

    public static string GetCustomerRoleEndpoint => @"api-frontend/Sundries/GetCustomerRole";

    public static string OrderShipmentsEndpoint => @"api-frontend/Sundries/GetShipmentDetails";

    #endregion Sundries

    #region Topic

    public static string GetTopicDetailsEndpoint => @"api-frontend/Topic/GetTopicDetails/{0}";

    #endregion Topic

    #region Api Facebook Conversions

    public static string SendFacebookConversionsEventEndpoint => @"api-frontend/ApiFacebookConversions/SendEvent";

    #endregion Api Facebook Conversions

    #region Url record

    /// <summary>
    /// Has no placeholder; the slug is not part of this path.
    /// </summary>
    public static string GetUrlRecordBySlugEndpoint => @"api-frontend/UrlRecord/GetBySlug";

    #endregion Url record

    #region Warranties

    /// <summary>
    /// Both warranty paths take one argument each.
    /// </summary>
    public static string CustomerWarrantiesEndpoint => @"api-frontend/Customer/CustomerWarranties/{0}";

    public static string DownloadWarrantyEndpoint => @"api-frontend/Customer/DownloadWarranty/{0}";

    #endregion Warranties

    #region Wishlist

    public static string GetWishlistEndpoint => @"api-frontend/Wishlist/AdvancedWishlist";

    public static string UpdateWishlistEndpoint => @"api-frontend/Wishlist/UpdateWishlist";

    /// <summary>
    /// Lives under the Wishlist controller even though it moves items into the cart.
    /// </summary>
    public static string AddItemsToCartFromWishlistEndpoint => @"api-frontend/Wishlist/AddItemsToCartFromWishlist";

    #endregion Wishlist

    #endregion Public Constants
}
