/*
 * Static class of read-only values that each expression-bodied property recomputes on every read:
 * lookup-key strings, contact strings, setting-name strings, numeric ids, timing values, map
 * positions and a set of page types. Value types such as DateTime, TimeSpan and Position are built
 * again per read, and the page-type list is a new List on every access. Nothing here holds state,
 * so reads can happen in any order from any caller.
 */
using DalvoZo.Core.Infrastructure;
using System;
using System.Collections.Generic;

namespace DalvoZo.Core
{
    public static class Defaults
    {
        public static string AdministratorEmail =>
            "builtin@service.example";

        public static string AdministratorSecret =>
            "YOUR_ADMINISTRATOR_SECRET";

        /// <summary>
        /// From here through NoConnectionLogsKey, each key returns its own property name without
        /// the "Key" suffix, e.g. CustomerIdKey returns "CustomerId"; changing one string detaches
        /// it from anything already kept under the old text.
        /// </summary>
        public static string EmailKey =>
            "Email";

        public static string SecretKey =>
            "Secret";

        public static string CurrentLanguageCultureNameKey =>
            "CurrentLanguageCultureName";

        public static string CustomerIdKey =>
            "CustomerId";

        public static string AdministratorTokenKey =>
            "AdministratorToken";

        public static string TokenKey =>
            "Token";

        public static string ExternalAccessTokenKey =>
            "ExternalAccessToken";

        public static string CustomerRoleKey =>
            "CustomerRole";
               
        public static string FirstNameKey =>
            "FirstName";

        public static string StoriesLastTimeDisplayedKey =>
            "StoriesLastTimeDisplayed";

        public static string AppleAccountInfoKey =>
            "AppleAccountInfo";

        public static string CurrencyKey =>
            "Currency";

        public static string CurrencyPositionKey =>
            "CurrencyPosition";

        public static string NoConnectionLogsKey =>
            "NoConnectionLogs";

        /// <summary>
        /// Fixed text returned whatever the current language is; it is not looked up through
        /// RomanianLanguageId or EnglishLanguageId.
        /// </summary>
        public static string GenericErrorMessage =>
            "A intervenit o eroare";

        public static string FacebookUserId =>
            "exampleshop";

        public static string InstagramUserId =>
            "exampleshop";

        public static string ConsultantEmail =>
            "orders@shop.example";

        public static string ConsultantPhoneNumber =>
            "+40 700 000 001";

        public static string OrdersPhoneNumber =>
            "+40 700 000 002";

        public static string StorePhoneNumber =>
            "+40 700 000 003";

        public static string ServicePhoneNumber =>
            "+40 700 000 004";

        /// <summary>
        /// Returns the same string as OrdersPhoneNumber, so both numbers change together only if
        /// both properties are edited.
        /// </summary>
        public static string ComplaintsPhoneNumber =>
            "+40 700 000 002";

        public static string GdprCustomerInfoFileName =>
            "Shop - GDPR.xlsx";

        /// <summary>
        /// Equals the namespace that BaseContentPage, BaseContentView and BasePopupPage are
        /// declared in; renaming that namespace without updating this string makes the two differ.
        /// </summary>
        public static string ViewsNamespace =>
             "DalvoZo.Core.Views";

        /// <summary>
        /// Setting names use a dotted "Section.Property" form, the same shape as the
        /// Contest*Setting names further down.
        /// </summary>
        public static string EventTopicIdsSettingName =>
            "WebApiCommonSettings.EventTopicIds";

        public static string IsVisibleMeroBannerSettingName =>
            "WebApiCommonSettings.IsVisibleMeroBanner";

        public static string ConnectProductIdSettingName =>
            "WebApiCommonSettings.ConnectProductId";

        public static string NotificationsHubName =>
            "YOUR_NOTIFICATION_HUB_NAME";

        /// <summary>
        /// Connection string in Endpoint;SharedAccessKeyName;SharedAccessKey form, parsed as one
        /// semicolon-separated value.
        /// </summary>
        public static string MobileNotificationsConnectionString =>
            "Endpoint=sb://notifications.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";

        public static string BlackFridayCounterExpireDateSettingName =>
            "ApiStoreInformationSettings.BlackFridayCounterExpireDate";

        public static string ConnectPageSeName =>
            "telderio-connect";

        /// <summary>
        /// Language ids are plain ints, so callers compare them by value rather than through an
        /// enum.
        /// </summary>
        public static int RomanianLanguageId =>
            1;

        public static int EnglishLanguageId =>
                2;

        public static int AllProductsCategoryId =>
            104;

        public static int PriceDiscountsCategoryId =>
            77;

        public static int ChristmasSaleTopicId =>
            74;

        /// <summary>
        /// ParcelOpeningAttributeId and DonateForMelradorAttributeId both return 3.
        /// </summary>
        public static int AdjustmentAttributeId =>
            6;

        public static int ParcelInsuranceAttributeId =>
            2;

        public static int ParcelOpeningAttributeId =>
            3;

        public static int DonateForMelradorAttributeId =>
            3;

        public static int MaxNumberOfProductsToCompare =>
            4;

        /// <summary>
        /// Topic ids are separate properties, so a page needing one references it by name rather
        /// than by the raw number.
        /// </summary>
        public static int TermsAndConditionsTopicId =>
            3;

        public static int ShippingAndPaymentTopicId =>
            13;

        public static int PrivacyTopicId =>
            14;

        public static int ReturnPolicyTopicId =>
            15;

        public static int ServicePolicyTopicId =>
            21;

        public static int PaymentInInstallmentsWithoutInterestTopicId =>
            22;

        public static int OurStoryTopicId =>
            26;

        public static int EuropeanFundsTopicId =>
            27;

        public static int ServiceTopicId =>
            28;

        public static int OneyRegulationsTopicId =>
            40;

        public static int UnitedForMelradorTopicId =>
            42;

        public static int DefaultPreorderEstimatedShippingNumberOfDays =>
            10;

        /// <summary>
        /// Typed as double, like the other timing values below, so arithmetic with them stays in
        /// floating point.
        /// </summary>
        public static double ProgressBarFpsRequested =>
            240;

        public static double StoryDisplayTimeInSeconds =>
            5;

        public static double ReviewNotificationAutoHideTimeInSeconds =>
            5;

        /// <summary>
        /// Setting-name strings only; the typed contest values with matching names start at
        /// ContestTopicId.
        /// </summary>
        public static string ContestTopicIdSetting =>
            "AppSettings.ContestTopicId";

        public static string ContestSignUpValueSetting =>
            "AppSettings.ContestSignUpValue";

        public static string ContestStartDateSetting =>
            "AppSettings.ContestStartDate";

        public static string ContestEndDateSetting =>
            "AppSettings.ContestEndDate";

        public static string ContestColorSetting =>
            "AppSettings.ContestColor";

        public static int ContestTopicId =>
            72;

        /// <summary>
        /// Decimal rather than double, so the value stays exact in money-style comparisons.
        /// </summary>
        public static decimal ContestSignUpValue =>
            299;

        public static DateTime ContestStartDate =>
            new DateTime(2024, 4, 9);

        /// <summary>
        /// Ends at the last second of its day, so a check such as now &lt;= ContestEndDate includes
        /// that whole final day, while ContestStartDate begins at midnight.
        /// </summary>
        public static DateTime ContestEndDate =>
            new DateTime(2024, 9, 16, 23, 59, 59);

        /// <summary>
        /// Position takes latitude first, then longitude, both in degrees.
        /// </summary>
        public static Xamarin.Forms.Maps.Position BucureștiStoreLocation =>
            new Xamarin.Forms.Maps.Position(44.4329653, 26.1223695);

        public static Xamarin.Forms.Maps.Position TimișoaraStoreLocation =>
            new Xamarin.Forms.Maps.Position(45.7665416, 21.2253188);

        public static Xamarin.Forms.Maps.Position ClujStoreLocation =>
            new Xamarin.Forms.Maps.Position(46.7742843, 23.5885547);

        /// <summary>
        /// Built as hours, minutes, seconds, so it is a span from midnight rather than a full date
        /// and time.
        /// </summary>
        public static TimeSpan SameDayPackageHandOverTimeOfDayThreshold =>
            new TimeSpan(15, 30, 0);

        public static double SubcategoriesCollectionLeftMargin =>
            16;

        /// <summary>
        /// A new list is built on each read, so a caller that casts and edits it cannot change what
        /// later reads return; it holds seven page types.
        /// </summary>
        public static IEnumerable<Type> VisibleNavigationBarPages =>
            new List<Type>
            {
                typeof(Views.Account.AccountPage),
                typeof(Views.Home.HomePage),
                typeof(Views.Products.ProductDetailsPage),
                typeof(Views.Products.ProductsPage),
                typeof(Views.Products.SearchProductsPage),
                typeof(Views.Cart.ShoppingCartPage),
                typeof(Views.Cart.WishlistPage)
            };
    }
}
