/*
 * Drives the product details screen. On the first call, InitializeAsync loads the product,
 * customer role, shipping methods, a pending review notification and a view-content tracking event
 * in parallel. It then loads the installment threshold, the two carousel zones, correlated
 * products and attachments one after another, and derives sizes, margins and visibility flags from
 * what came back. The constructor fixes screen-based sizes that these requests pass on as image
 * sizes. User actions arrive through command properties that build cart attribute dictionaries,
 * open pages or popups, or change bound state such as productBasePrice, the quantity bounds and
 * the review notification timer. Later calls to InitializeAsync only refresh the compare-products
 * bar.
 */
using AutoMapper;
using DalvoZo.Core.ApiClient;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.ApiClient.Domain.Tracking;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Product;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
using DalvoZo.Core.ApiClient.Dtos.Sundries;
using DalvoZo.Core.ApiClient.Services.BackInStockSubscription;
using DalvoZo.Core.ApiClient.Services.Oney;
using DalvoZo.Core.ApiClient.Services.Product;
using DalvoZo.Core.ApiClient.Services.ShoppingCart;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Catalog;
using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.Services.Products;
using DalvoZo.Core.Services.SevenSpikes;
using DalvoZo.Core.Services.ShoppingCart;
using DalvoZo.Core.Services.Tracking;
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Payment;
using DalvoZo.Core.Views.Products;
using Rg.Plugins.Popup.Extensions;
using Plugin.FacebookClient;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Timer = System.Timers.Timer;

namespace DalvoZo.Core.ViewModels.Products;

/// <summary>
/// Every bindable property raises OnPropertyChanged when set. Only ShowCorrelatedProducts,
/// CorrelatedProductImageSize, CorrelatedProducts, IsContestEligible and ContestColor return early
/// when the new value equals the current one.
/// </summary>
public sealed class ProductDetailsPageViewModel : BaseViewModel
{
    private readonly IBackInStockSubscriptionApiService backInStockSubscriptionApiService;
    private readonly IFacebookConversionsService facebookConversionsService;
    private readonly IOneyApiService oneyApiService;
    private readonly IProductApiService productApiService;
    private readonly IProductService productService;
    private readonly ISevenSpikesService sevenSpikesService;
    private readonly IShoppingCartApiService shoppingCartApiService;
    private readonly IShoppingCartService shoppingCartService;

    /// <summary>
    /// Holds the role read from secure storage, except that the stored value "Connect" is turned
    /// into null by FetchCustomerRoleAsync.
    /// </summary>
    private string customerRole;
    private bool isOneyVisible;
    private double jCarouselFrameWidth;
    private double jCarouselImageHeight;
    private double jCarouselCollectionHeight;
    private double relatedProductsJCarouselsHeight;
    private double productsAlsoPurchasedJCarouselsHeight;
    private string totalReviewsText;
    private Thickness reviewsSummaryMargin;
    private Thickness reviewsMargin;
    private ProductDetailsModel productDetailsModel;
    /// <summary>
    /// Holds the product pictures followed by its videos, in the order FetchProductAsync adds them.
    /// </summary>
    private ObservableRangeCollection<MediaModel> mediaModels;
    private bool hasMoreThanOneImage;
    private ObservableRangeCollection<ProductDetailsAttributeModel> productAttributes;
    private ObservableRangeCollection<TierPriceModel> tierPricesList;
    private ObservableRangeCollection<SimpleProductSpecificationAttributeModel> productSpecificationsAttributeGroupModel;
    private ReviewBoxDetails reviewBoxDetails;
    private ObservableRangeCollection<ProductReviewModel> productReviews;
    /// <summary>
    /// Working price behind the displayed price text. FetchProductAsync seeds it from the API
    /// price, and AttributeChanged adds or subtracts each toggled value's price adjustment. It only
    /// drives the Price string; PriceValue on the model is never changed here.
    /// </summary>
    private decimal productBasePrice;
    private decimal productRating;
    /// <summary>
    /// Quantity sent with cart and wishlist requests. Increase adds one with no upper bound here,
    /// and Decrease stops at minimumAmountOfProducts.
    /// </summary>
    private int amountOfProducts;
    /// <summary>
    /// Lower bound for AmountOfProducts, set once per product load to the larger of 1 and the
    /// product's EnteredQuantity. Requests send whichever of the two is larger.
    /// </summary>
    private int minimumAmountOfProducts;
    private string manufacturerImageUrl;
    private string estimatedShipping;
    private double fiveStarsRatingProgressFrameWidth;
    private double fourStarsRatingProgressFrameWidth;
    private double threeStarsRatingProgressFrameWidth;
    private double twoStarsRatingProgressFrameWidth;
    private double oneStarRatingProgressFrameWidth;
    private ObservableRangeCollection<JCarouselModel> relatedProductsJCarousels;
    private ObservableRangeCollection<JCarouselModel> productsAlsoPurchasedJCarousels;
    private ObservableRangeCollection<ProductShippingMethod> shippingMethods;
    private bool showRelatedProductsJCarousels;
    /// <summary>
    /// Starts at 18 while the description is collapsed and becomes 300 after
    /// SeeFullDescriptionCommand runs.
    /// </summary>
    private int longDescriptionLineCount;
    private bool showLongDescriptionGradient;
    /// <summary>
    /// True only when more than three reviews came back, so the remaining ones can be shown on
    /// demand.
    /// </summary>
    private bool showLoadReviewsButton;
    private bool showTopBuyBar;
    private string stockQuantityMessage;
    private Color stockLabelColor;
    private bool showProductsAlsoPurchasedCarousels;
    private bool isTicketProduct;
    private ObservableRangeCollection<CompareProductImageModel> compareProductsImagesUrls;
    private bool showCompareProductsBar;
    private string numberOfCompareProducts;
    private ReviewNotificationModel reviewNotification;
    private string currency;
    private CurrencyPosition currencyPosition;
    /// <summary>
    /// Starts at 1 and grows by CircularProgressBarUnitValue on each timer tick. Once it reaches
    /// 100 the timer closes and the review notification is hidden.
    /// </summary>
    private double autoHideReviewNotificationProgress;
    /// <summary>
    /// Set once the user opens a product passed as a plain id, after the auto-hide timer has been
    /// closed.
    /// </summary>
    private bool isAutoHideReviewNotificationDisabled;
    private Thickness ticketDetailsMargin;
    private Thickness ticketDescriptionMargin;
    private ObservableRangeCollection<ProductOverviewModel> correlatedProducts;
    private bool showCorrelatedProducts;
    private double correlatedProductContainerHeight;
    private double correlatedProductImageHeight;
    private double correlatedProductsFrameWidth;
    private int correlatedProductImageSize;
    private bool isContestEligible;
    private Color contestColor;
    private ObservableRangeCollection<AttachmentModel> attachments;
    private bool hasAttachments;

    /// <summary>
    /// All layout sizes below come from the scaled screen width when the view model is built.
    /// Nothing in this class recomputes them later, so a size change after construction keeps the
    /// old values.
    /// </summary>
    public ProductDetailsPageViewModel(IBackInStockSubscriptionApiService backInStockSubscriptionApiService,
                                       IFacebookConversionsService facebookConversionsService,
                                       IOneyApiService oneyApiService,
                                       IProductApiService productApiService,
                                       IProductService productService,
                                       ISevenSpikesService sevenSpikesService,
                                       IShoppingCartApiService shoppingCartApiService,
                                       IShoppingCartService shoppingCartService) : base(true)
    {
        this.backInStockSubscriptionApiService = backInStockSubscriptionApiService;
        this.facebookConversionsService = facebookConversionsService;
        this.oneyApiService = oneyApiService;
        this.productApiService = productApiService;
        this.productService = productService;
        this.sevenSpikesService = sevenSpikesService;
        this.shoppingCartApiService = shoppingCartApiService;
        this.shoppingCartService = shoppingCartService;

        // The page can be initialized more than once. InitializeAsync handles a repeat entry
        // through its IsInitialized branch, which only refreshes the compare bar.
        MultipleInitializations = true;

        // The screen width minus a fixed gutter is divided by 3.5 frames on tablets and 2.5 on
        // phones, so a partial frame stays visible. Example on a phone with a scaled width of 390:
        // (390 - 78) / 2.5 = 124.8, image height 144.8, collection height 333.8.
        JCarouselFrameWidth = Device.Idiom == TargetIdiom.Tablet ?
                                  (Device.Info.ScaledScreenSize.Width - 104) / 3.5
                                  : (Device.Info.ScaledScreenSize.Width - 78) / 2.5;
        JCarouselImageHeight = JCarouselFrameWidth + 20;
        JCarouselCollectionHeight = JCarouselImageHeight + 189;

        // Sizes sent with image requests are in device pixels: the layout width times
        // ScalingFactor, rounded by Convert.ToInt32 to the nearest integer with ties going to
        // even. Example: width 390, factor 3, giving (390 - 64) * 3 = 978.
        ProductImageSize = Convert.ToInt32((Device.Info.ScaledScreenSize.Width - 64) * Device.Info.ScalingFactor);
        ProductManufacturerImageSize = Convert.ToInt32(100 * Device.Info.ScalingFactor);
        ShippingMethodImageSize = Convert.ToInt32(80 * Device.Info.ScalingFactor);
        // Continuing the phone example with factor 3: (124.8 + 20) * 3 = 434.4, requested as 434
        // pixels.
        JCarouselImageSize = Convert.ToInt32((JCarouselFrameWidth + (Device.Idiom == TargetIdiom.Tablet ? 28 : 20)) * Device.Info.ScalingFactor);

        // Four correlated products fit per row on phones and six on tablets. These are the same
        // per-row counts InitializeAsync uses to compute the container height. Phone example: (390
        // - 78) / 4 = 78, so the image is requested at (78 + 20) * 3 = 294 pixels.
        CorrelatedProductsFrameWidth = Device.Idiom == TargetIdiom.Tablet ?
                                           (Device.Info.ScaledScreenSize.Width - 104) / 6
                                           : (Device.Info.ScaledScreenSize.Width - 78) / 4;
        CorrelatedProductImageHeight = CorrelatedProductsFrameWidth;
        CorrelatedProductImageSize = Convert.ToInt32((CorrelatedProductsFrameWidth + (Device.Idiom == TargetIdiom.Tablet ? 28 : 20)) * Device.Info.ScalingFactor);

        // The animation rate is the requested rate, capped at the display refresh rate rounded to
        // two decimals. On a 60 Hz display with a requested rate of 120, the timer runs at 60.
        var displayRefreshRate = Math.Round(Convert.ToDouble(DeviceDisplay.MainDisplayInfo.RefreshRate), 2);
        var progressBarFps = Defaults.ProgressBarFpsRequested <= displayRefreshRate ? Defaults.ProgressBarFpsRequested : displayRefreshRate;
        AutoHideReviewNotificationProgress = 1;
        // The bar is meant to travel from 1 to 100 over the auto-hide time, so each tick adds 99
        // divided by the number of ticks in that time. Example with 60 fps and 10 seconds: 99 /
        // (10 / (1/60)) = 99 / 600 = 0.165 per tick, every 1000 / 60 ≈ 16.67 ms.
        CircularProgressBarUnitValue = 99 / (Defaults.ReviewNotificationAutoHideTimeInSeconds / (1 / progressBarFps));
        CircularProgressBarUpdateTime = 1000 / progressBarFps;
    }


    /// <summary>
    /// Must be set before InitializeAsync runs. The product, carousel, correlated product,
    /// attachment and tracking calls all read it.
    /// </summary>
    public int ProductId { get; set; }

    public Thickness TicketDetailsMargin
    {
        get => ticketDetailsMargin;
        set
        {
            ticketDetailsMargin = value;
            OnPropertyChanged(nameof(TicketDetailsMargin));
        }
    }

    public Thickness TicketDescriptionMargin
    {
        get => ticketDescriptionMargin;
        set
        {
            ticketDescriptionMargin = value;
            OnPropertyChanged(nameof(TicketDescriptionMargin));
        }
    }

    public bool IsAutoHideReviewNotificationDisabled
    {
        get => isAutoHideReviewNotificationDisabled;
        set
        {
            isAutoHideReviewNotificationDisabled = value;
            OnPropertyChanged(nameof(IsAutoHideReviewNotificationDisabled));
        }
    }

    public double AutoHideReviewNotificationProgress
    {
        get => autoHideReviewNotificationProgress;
        set
        {
            autoHideReviewNotificationProgress = value;
            OnPropertyChanged(nameof(AutoHideReviewNotificationProgress));
        }
    }

    public string Currency
    {
        get => currency;
        set
        {
            currency = value;
            OnPropertyChanged(nameof(Currency));
        }
    }

    public CurrencyPosition CurrencyPosition
    {
        get => currencyPosition;
        set
        {
            currencyPosition = value;
            OnPropertyChanged(nameof(CurrencyPosition));
        }
    }

    public ReviewNotificationModel ReviewNotification
    {
        get => reviewNotification;
        private set
        {
            reviewNotification = value;
            OnPropertyChanged(nameof(ReviewNotification));
        }
    }

    public bool ShowCompareProductsBar
    {
        get => showCompareProductsBar;
        set
        {
            showCompareProductsBar = value;
            OnPropertyChanged(nameof(ShowCompareProductsBar));
        }
    }

    public string NumberOfCompareProducts
    {
        get => numberOfCompareProducts;
        set
        {
            numberOfCompareProducts = value;
            OnPropertyChanged(nameof(NumberOfCompareProducts));
        }
    }

    public ObservableRangeCollection<CompareProductImageModel> CompareProductsImagesUrls
    {
        get => compareProductsImagesUrls;
        set
        {
            compareProductsImagesUrls = value;
            OnPropertyChanged(nameof(CompareProductsImagesUrls));
        }
    }

    public bool IsTicketProduct
    {
        get => isTicketProduct;
        set
        {
            isTicketProduct = value;
            OnPropertyChanged(nameof(IsTicketProduct));
        }
    }

    public bool ShowCorrelatedProducts
    {
        get => showCorrelatedProducts;
        set
        {
            if(value == showCorrelatedProducts)
            {
                return;
            }

            showCorrelatedProducts = value;
            OnPropertyChanged(nameof(ShowCorrelatedProducts));
        }
    }

    public double CorrelatedProductImageHeight
    {
        get => correlatedProductImageHeight;
        set
        {
            correlatedProductImageHeight = value;
            OnPropertyChanged(nameof(CorrelatedProductImageHeight));
        }
    }

    public double CorrelatedProductsFrameWidth
    {
        get => correlatedProductsFrameWidth;
        set
        {
            correlatedProductsFrameWidth = value;
            OnPropertyChanged(nameof(CorrelatedProductsFrameWidth));
        }
    }

    public double CorrelatedProductContainerHeight
    {
        get => correlatedProductContainerHeight;
        set
        {
            correlatedProductContainerHeight = value;
            OnPropertyChanged(nameof(CorrelatedProductContainerHeight));
        }
    }

    public int CorrelatedProductImageSize
    {
        get => correlatedProductImageSize;
        set
        {
            if(value == correlatedProductImageSize)
            {
                return;
            }

            correlatedProductImageSize = value;
            OnPropertyChanged(nameof(CorrelatedProductImageSize));
        }
    }

    public bool ShowProductsAlsoPurchasedCarousels
    {
        get => showProductsAlsoPurchasedCarousels;
        set
        {
            showProductsAlsoPurchasedCarousels = value;
            OnPropertyChanged(nameof(ShowProductsAlsoPurchasedCarousels));
        }
    }

    public bool ShowTopBuyBar
    {
        get => showTopBuyBar;
        set
        {
            showTopBuyBar = value;
            OnPropertyChanged(nameof(ShowTopBuyBar));
        }
    }

    public bool ShowLoadReviewsButton
    {
        get => showLoadReviewsButton;
        set
        {
            showLoadReviewsButton = value;
            OnPropertyChanged(nameof(ShowLoadReviewsButton));
        }
    }

    public string StockQuantityMessage
    {
        get => stockQuantityMessage;
        set
        {
            stockQuantityMessage = value;
            OnPropertyChanged(nameof(StockQuantityMessage));
        }
    }

    public Color StockLabelColor
    {
        get => stockLabelColor;
        set
        {
            stockLabelColor = value;
            OnPropertyChanged(nameof(StockLabelColor));
        }
    }

    public ObservableRangeCollection<ProductShippingMethod> ShippingMethods
    {
        get => shippingMethods;
        set
        {
            shippingMethods = value;
            OnPropertyChanged(nameof(ShippingMethods));
        }
    }

    public int LongDescriptionLineCount
    {
        get => longDescriptionLineCount;
        set
        {
            longDescriptionLineCount = value;
            OnPropertyChanged(nameof(LongDescriptionLineCount));
        }
    }

    public bool ShowLongDescriptionGradient
    {
        get => showLongDescriptionGradient;
        set
        {
            showLongDescriptionGradient = value;
            OnPropertyChanged(nameof(ShowLongDescriptionGradient));
        }
    }

    public bool ShowRelatedProductsJCarousels
    {
        get => showRelatedProductsJCarousels;
        set
        {
            showRelatedProductsJCarousels = value;
            OnPropertyChanged(nameof(ShowRelatedProductsJCarousels));
        }
    }

    public bool IsOneyVisible
    {
        get => isOneyVisible;
        set
        {
            isOneyVisible = value;
            OnPropertyChanged(nameof(IsOneyVisible));
        }
    }

    public string CustomerRole
    {
        get => customerRole;
        set
        {
            customerRole = value;
            OnPropertyChanged(nameof(CustomerRole));
        }
    }

    public Thickness ReviewsSummaryMargin
    {
        get => reviewsSummaryMargin;
        set
        {
            reviewsSummaryMargin = value;
            OnPropertyChanged(nameof(ReviewsSummaryMargin));
        }
    }

    public Thickness ReviewsMargin
    {
        get => reviewsMargin;
        set
        {
            reviewsMargin = value;
            OnPropertyChanged(nameof(ReviewsMargin));
        }
    }

    public string TotalReviewsText
    {
        get => totalReviewsText;
        set
        {
            totalReviewsText = value;
            OnPropertyChanged(nameof(TotalReviewsText));
        }
    }

    public double RelatedProductsJCarouselsHeight
    {
        get => relatedProductsJCarouselsHeight;
        set
        {
            relatedProductsJCarouselsHeight = value;
            OnPropertyChanged(nameof(RelatedProductsJCarouselsHeight));
        }
    }

    public double ProductsAlsoPurchasedJCarouselsHeight
    {
        get => productsAlsoPurchasedJCarouselsHeight;
        private set
        {
            productsAlsoPurchasedJCarouselsHeight = value;
            OnPropertyChanged(nameof(ProductsAlsoPurchasedJCarouselsHeight));
        }
    }

    public double JCarouselCollectionHeight
    {
        get => jCarouselCollectionHeight;
        private set
        {
            jCarouselCollectionHeight = value;
            OnPropertyChanged(nameof(JCarouselCollectionHeight));
        }
    }

    public double JCarouselImageHeight
    {
        get => jCarouselImageHeight;
        private set
        {
            jCarouselImageHeight = value;
            OnPropertyChanged(nameof(JCarouselImageHeight));
        }
    }

    public double JCarouselFrameWidth
    {
        get => jCarouselFrameWidth;
        private set
        {
            jCarouselFrameWidth = value;
            OnPropertyChanged(nameof(JCarouselFrameWidth));
        }
    }

    public string ManufacturerImageUrl
    {
        get => manufacturerImageUrl;
        set
        {
            manufacturerImageUrl = value;
            OnPropertyChanged(nameof(ManufacturerImageUrl));
        }
    }

    public string EstimatedShipping
    {
        get => estimatedShipping;
        set
        {
            estimatedShipping = value;
            OnPropertyChanged(nameof(EstimatedShipping));
        }
    }

    public double FiveStarsRatingProgressFrameWidth
    {
        get => fiveStarsRatingProgressFrameWidth;
        set
        {
            fiveStarsRatingProgressFrameWidth = value;
            OnPropertyChanged(nameof(FiveStarsRatingProgressFrameWidth));
        }
    }

    public double FourStarsRatingProgressFrameWidth
    {
        get => fourStarsRatingProgressFrameWidth;
        set
        {
            fourStarsRatingProgressFrameWidth = value;
            OnPropertyChanged(nameof(FourStarsRatingProgressFrameWidth));
        }
    }

    public double ThreeStarsRatingProgressFrameWidth
    {
        get => threeStarsRatingProgressFrameWidth;
        set
        {
            threeStarsRatingProgressFrameWidth = value;
            OnPropertyChanged(nameof(ThreeStarsRatingProgressFrameWidth));
        }
    }

    public double TwoStarsRatingProgressFrameWidth
    {
        get => twoStarsRatingProgressFrameWidth;
        set
        {
            twoStarsRatingProgressFrameWidth = value;
            OnPropertyChanged(nameof(TwoStarsRatingProgressFrameWidth));
        }
    }

    public double OneStarRatingProgressFrameWidth
    {
        get => oneStarRatingProgressFrameWidth;
        set
        {
            oneStarRatingProgressFrameWidth = value;
            OnPropertyChanged(nameof(OneStarRatingProgressFrameWidth));
        }
    }

    /// <summary>
    /// Null until FetchProductAsync maps a response. It stays null when that fetch fails, which is
    /// why InitializeAsync reads it through null-conditional operators.
    /// </summary>
    public ProductDetailsModel ProductDetailsModel
    {
        get => productDetailsModel;
        private set
        {
            productDetailsModel = value;
            OnPropertyChanged(nameof(ProductDetailsModel));
        }
    }

    public ObservableRangeCollection<MediaModel> MediaModels
    {
        get => mediaModels;
        set
        {
            mediaModels = value;
            OnPropertyChanged(nameof(MediaModels));
        }
    }

    public bool HasMoreThanOneImage
    {
        get => hasMoreThanOneImage;
        set
        {
            hasMoreThanOneImage = value;
            OnPropertyChanged(nameof(HasMoreThanOneImage));
        }
    }

    public ObservableRangeCollection<ProductDetailsAttributeModel> ProductAttributes
    {
        get => productAttributes;
        set
        {
            productAttributes = value;
            OnPropertyChanged(nameof(ProductAttributes));
        }
    }

    public ReviewBoxDetails ReviewBoxDetails
    {
        get => reviewBoxDetails;
        private set
        {
            reviewBoxDetails = value;
            OnPropertyChanged(nameof(ReviewBoxDetails));
        }
    }

    public ObservableRangeCollection<ProductReviewModel> ProductReviews
    {
        get => productReviews;
        set
        {
            productReviews = value;
            OnPropertyChanged(nameof(ProductReviews));
        }
    }

    public ObservableRangeCollection<TierPriceModel> TierPricesList
    {
        get => tierPricesList;
        set
        {
            tierPricesList = value;
            OnPropertyChanged(nameof(TierPricesList));
        }
    }

    public ObservableRangeCollection<SimpleProductSpecificationAttributeModel> ProductSpecificationsAttributeGroupModel
    {
        get => productSpecificationsAttributeGroupModel;
        set
        {
            productSpecificationsAttributeGroupModel = value;
            OnPropertyChanged(nameof(ProductSpecificationsAttributeGroupModel));
        }
    }

    public decimal ProductRating
    {
        get => productRating;
        set
        {
            productRating = value;
            OnPropertyChanged(nameof(ProductRating));
        }
    }

    public int AmountOfProducts
    {
        get => amountOfProducts;
        set
        {
            amountOfProducts = value;
            OnPropertyChanged(nameof(AmountOfProducts));
        }
    }

    public ObservableRangeCollection<JCarouselModel> RelatedProductsJCarousels
    {
        get => relatedProductsJCarousels;
        set
        {
            relatedProductsJCarousels = value;
            OnPropertyChanged(nameof(RelatedProductsJCarousels));
        }
    }

    public ObservableRangeCollection<AttachmentModel> Attachments
    {
        get => attachments;
        set
        {
            attachments = value;
            OnPropertyChanged(nameof(Attachments));
        }
    }

    public bool HasAttachments
    {
        get => hasAttachments;
        set
        {
            hasAttachments = value;
            OnPropertyChanged(nameof(HasAttachments));
        }
    }

    public ObservableRangeCollection<ProductOverviewModel> CorrelatedProducts
    {
        get => correlatedProducts;
        set
        {
            if(Equals(value, correlatedProducts))
            {
                return;
            }

            correlatedProducts = value;
            OnPropertyChanged(nameof(CorrelatedProducts));
        }
    }

    public ObservableRangeCollection<JCarouselModel> ProductsAlsoPurchasedJCarousels
    {
        get => productsAlsoPurchasedJCarousels;
        set
        {
            productsAlsoPurchasedJCarousels = value;
            OnPropertyChanged(nameof(ProductsAlsoPurchasedJCarousels));
        }
    }

    public bool IsContestEligible
    {
        get => isContestEligible;
        set
        {
            if(value == isContestEligible)
            {
                return;
            }

            isContestEligible = value;
            OnPropertyChanged(nameof(IsContestEligible));
        }
    }

    public Color ContestColor
    {
        get => contestColor;
        set
        {
            if(value.Equals(contestColor))
            {
                return;
            }

            contestColor = value;
            OnPropertyChanged(nameof(ContestColor));
        }
    }

    /// <summary>
    /// Each command property builds a new AsyncCommand every time it is read, so bindings receive a
    /// fresh instance rather than a shared one.
    /// </summary>
    public IAsyncCommand BackCommand => new AsyncCommand(BackPressedAsync);

    public IAsyncCommand AddToCompareListCommand => new AsyncCommand(AddToCompareListPressedAsync);

    public IAsyncCommand AddToWishlistCommand => new AsyncCommand(AddToWishlistPressedAsync);

    public IAsyncCommand CompareCommand => new AsyncCommand(ComparePressedAsync);

    public IAsyncCommand<object> AddToCartCommand => new AsyncCommand<object>(AddToCartPressedAsync);

    public IAsyncCommand ManufacturerCommand => new AsyncCommand(ManufacturerPressedAsync);

    public IAsyncCommand<int> IgnoreReviewNotificationCommand => new AsyncCommand<int>(IgnoreReviewNotificationPressedAsync);

    public IAsyncCommand<int?> AddReviewCommand => new AsyncCommand<int?>(AddReviewPressedAsync);

    public IAsyncCommand ConnectCommand => new AsyncCommand(ConnectPressedAsync);

    public IAsyncCommand SubscribeBackInStockCommand => new AsyncCommand(SubscribeBackInStockPressedAsync);

    public IAsyncCommand AttributeInfoCommand => new AsyncCommand(AttributeInfoPressedAsync);

    public IAsyncCommand AttributeBenefitsCommand => new AsyncCommand(AttributeBenefitsPressedAsync);

    public IAsyncCommand IncreaseQuantityCommand => new AsyncCommand(IncreaseQuantityPressedAsync);

    public IAsyncCommand DecreaseQuantityCommand => new AsyncCommand(DecreaseQuantityPressedAsync);

    public IAsyncCommand OneyCommand => new AsyncCommand(OneyPressedAsync);

    public IAsyncCommand ConsultantPhoneCommand => new AsyncCommand(ConsultantPhonePressedAsync);

    public IAsyncCommand ShareOnFacebookCommand => new AsyncCommand(ShareOnFacebookPressedAsync);

    public IAsyncCommand ShareOnWhatsAppCommand => new AsyncCommand(ShareOnWhatsAppPressedAsync);

    public IAsyncCommand<object> ProductCommand => new AsyncCommand<object>(ProductPressedAsync);

    public IAsyncCommand SeeFullDescriptionCommand => new AsyncCommand(SeeFullDescriptionPressedAsync);

    public IAsyncCommand<ProductReviewModel> ThumbsUpCommand => new AsyncCommand<ProductReviewModel>(ThumbsUpPressedAsync);

    public IAsyncCommand<ProductReviewModel> ThumbsDownCommand => new AsyncCommand<ProductReviewModel>(ThumbsDownPressedAsync);

    public IAsyncCommand LoadMoreReviewsCommand => new AsyncCommand(LoadMoreReviewsPressedAsync);

    public IAsyncCommand<int> DownloadAttachmentCommand => new AsyncCommand<int>(DownloadAttachmentAsync);

    /// <summary>
    /// Locks AdjustRelatedProductsJCarouselsHeight after its first call, but only on Android.
    /// </summary>
    private bool IsInitializedRelatedProductsJCarousels { get; set; }

    private bool IsInitializedProductsAlsoPurchasedJCarousels { get; set; }

    /// <summary>
    /// Pixel width of the main product images, passed to the product details request.
    /// </summary>
    private int ProductImageSize { get; }

    private int ProductManufacturerImageSize { get; }

    private int ShippingMethodImageSize { get; }

    private int JCarouselImageSize { get; }

    /// <summary>
    /// Progress added per timer tick; see the worked example in the constructor.
    /// </summary>
    private double CircularProgressBarUnitValue { get; }

    /// <summary>
    /// Timer interval in milliseconds, 1000 divided by the capped frame rate.
    /// </summary>
    private double CircularProgressBarUpdateTime { get; }

    /// <summary>
    /// Created only when a review notification is visible after initialization. It is closed when
    /// progress completes, when the notification is ignored, or when a product is opened by id.
    /// </summary>
    private Timer ProgressAnimationTimer { get; set; }

    /// <summary>
    /// Holds every fetched review, the first three included, once more than three exist.
    /// LoadMoreReviews swaps the whole list in.
    /// </summary>
    private IList<ProductReviewModel> ExtraReviews { get; set; }


    /// <inheritdoc />
    public override async Task InitializeAsync()
    {
        // On later entries, for example when returning from the compare page, the product data is
        // kept and only the compare bar state is recomputed from the stored compare list.
        if(IsInitialized)
        {
            FetchCompareProducts();
            return;
        }

        // Currency settings come from secure storage. A missing position value becomes 0, because
        // Convert.ToInt32 on a null string returns 0.
        Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);
        CurrencyPosition = (CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

        // These run concurrently, and FetchProductAsync sets ProductDetailsModel and
        // IsTicketProduct. Everything after this await may read those values, so the steps below
        // must stay after it.
        await Task.WhenAll(base.InitializeAsync(), FetchCustomerRoleAsync(), FetchProductAsync(ProductId),
                           FetchProductShippingMethodsAsync(), FetchReviewNotificationAsync(),
                           facebookConversionsService.TrackEventAsync(ApiConversionsEventType.ViewContent, ProductId.ToString()));

        // A missing model counts as a price of 0, so the product is eligible only when contest
        // content is visible and a loaded price reaches App.ContestSignUpValue.
        IsContestEligible = App.IsVisibleContestContent && (ProductDetailsModel?.ProductPrice.PriceValue.DecimalValue ?? 0) >= App.ContestSignUpValue;
        ContestColor = App.ContestColor;

        // Only the threshold part of the returned tuple is used; the first element is discarded.
        var (_, oneyThreshold) = await oneyApiService.GetPriceValueTresholdsAsync();
        // Both bounds are inclusive. A null threshold, a null model or a ticket product hides the
        // option; with a null model the lifted comparisons evaluate to false.
        IsOneyVisible = oneyThreshold != null &&
                        ProductDetailsModel?.ProductPrice.PriceValue.DecimalValue >= oneyThreshold.MinValue &&
                        ProductDetailsModel?.ProductPrice.PriceValue.DecimalValue <= oneyThreshold.MaxValue &&
                        !IsTicketProduct;

        // Carousels are fetched one zone at a time. Each failed or empty zone yields an empty
        // collection, so the Count and SelectMany checks below never see null.
        RelatedProductsJCarousels = await FetchWidgetZoneJCarouselsAsync(PublicWidgetZones.RelatedProducts);

        CorrelatedProducts = await FetchCorrelatedProductsAsync();
        // The correlated product fetch also returns an empty collection on failure or a null
        // response, so Count is safe here.
        ShowCorrelatedProducts = CorrelatedProducts.Count > 0;

        // Uses += rather than = because AdjustRelatedProductsJCarouselsHeight may already have
        // added measured label heights before this line runs.
        RelatedProductsJCarouselsHeight += JCarouselCollectionHeight + 56;
        // The section is shown only when at least one carousel has at least one product. Carousels
        // that exist but are all empty stay hidden.
        ShowRelatedProductsJCarousels = RelatedProductsJCarousels.Count > 0 &&
                                        RelatedProductsJCarousels.SelectMany(p => p.Products).Any();

        ProductsAlsoPurchasedJCarousels = await FetchWidgetZoneJCarouselsAsync(PublicWidgetZones.ProductsAlsoPurchased);
        // Same accumulation as the related carousels, with a larger fixed extra of 136 instead of
        // 56.
        ProductsAlsoPurchasedJCarouselsHeight += JCarouselCollectionHeight + 136;
        ShowProductsAlsoPurchasedCarousels = ProductsAlsoPurchasedJCarousels.Count > 0 &&
                                             ProductsAlsoPurchasedJCarousels.SelectMany(p => p.Products).Any();

        // Never null: FetchAttachmentsAsync substitutes an empty collection for a null result or
        // an error.
        Attachments = await FetchAttachmentsAsync();
        HasAttachments = Attachments.Any();

        var numberOfProductsPerRow = Device.Idiom == TargetIdiom.Tablet ? 6 : 4;
        // Adds one row for a partially filled last row. Example on a phone: 10 products give 10 /
        // 4 = 2 full rows plus 1, so 3 rows * (78 + 4) = 246.
        var productRows = CorrelatedProducts.Count % numberOfProductsPerRow > 0 ? 1 : 0;
        CorrelatedProductContainerHeight = (CorrelatedProducts.Count / numberOfProductsPerRow + productRows) * (CorrelatedProductImageHeight + 4);

        // A ticket product gets a 100 bottom margin under its details only when nothing follows
        // them: no full description, no related carousels, no specifications and no also-purchased
        // carousels. Every other case gets zero.
        TicketDetailsMargin = !IsTicketProduct || (!string.IsNullOrWhiteSpace(ProductDetailsModel?.FullDescription)
                                                   || ShowRelatedProductsJCarousels
                                                   || ProductSpecificationsAttributeGroupModel?.Count > 0
                                                   || ShowProductsAlsoPurchasedCarousels) ? new Thickness(0) : new Thickness(0, 0, 0, 100);

        // Same rule as the details margin, minus the description check, because this margin sits
        // under the description itself.
        TicketDescriptionMargin = !IsTicketProduct || (ShowRelatedProductsJCarousels
                                                       || ProductSpecificationsAttributeGroupModel?.Count > 0
                                                       || ShowProductsAlsoPurchasedCarousels) ? new Thickness(0) : new Thickness(0, 0, 0, 100);

        // The review summary gets a 100 bottom margin only when there are no listed reviews and no
        // also-purchased carousels below it.
        ReviewsSummaryMargin = ProductReviews?.Count > 0 || ShowProductsAlsoPurchasedCarousels ? new Thickness(0) : new Thickness(0, 0, 0, 100);
        ReviewsMargin = ShowProductsAlsoPurchasedCarousels ? new Thickness(0) : new Thickness(0, 0, 0, 100);

        // Start review notification circle progress animation
        if(ReviewNotification?.IsVisible ?? false)
        {
            // AutoReset keeps the timer firing until it is closed. Elapsed is raised by
            // System.Timers.Timer on a thread pool thread, not on the UI thread.
            ProgressAnimationTimer = new Timer(CircularProgressBarUpdateTime)
            {
                AutoReset = true,
                Enabled = true
            };

            ProgressAnimationTimer.Elapsed += (_, _) =>
            {
                // Progress keeps growing until it reaches 100. The last step can overshoot
                // slightly, because the unit value need not divide 99 evenly.
                if(AutoHideReviewNotificationProgress < 100)
                {
                    AutoHideReviewNotificationProgress += CircularProgressBarUnitValue;
                    return;
                }

                // Closing the timer stops further ticks before the notification is hidden. The
                // null-conditional covers a timer already released by IgnoreReviewNotification.
                ProgressAnimationTimer?.Close();
                ReviewNotification.IsVisible = false;
            };
        }
    }

    /// <summary>
    /// Add product to compare products list
    /// </summary>
    private Task AddToCompareListPressedAsync()
    {
        // AddProduct returns false when the product is already in the compare list. The bar is
        // refreshed only after a real addition.
        if(CompareProductsHelper.AddProduct(ProductDetailsModel))
        {
            FetchCompareProducts();
            ToastNotificationService.ShortAlert("Produsul a fost adăugat în lista de comparare");
        }
        else
        {
            ToastNotificationService.ShortAlert("Produsul există deja în lista de comparare");
        }

        return Task.CompletedTask;
    }

    public override async Task BackPressedAsync()
    {
        try
        {
            // When the pop throws NotSupportedException, the page for the currently shown product
            // is searched for in the navigation stack and removed directly instead.
            await MainPagesContainerPage.PopAsync(true);
        }
        catch(NotSupportedException)
        {
            // Matches by ProductDetailsModel.Id. If the model never loaded, the id is null, no
            // page matches and nothing is removed.
            var currentProduct = MainPagesContainerPage.MainNavigation.NavigationStack.FirstOrDefault(p => p is ProductDetailsPage a && a.ProductId == ProductDetailsModel?.Id);
            if(currentProduct != null)
            {
                await MainPagesContainerPage.RemovePageAsync(currentProduct);
            }
        }
    }

    private async Task AddToWishlistPressedAsync()
    {
        try
        {
            IsBusy = true;

            // Builds the same form fields as the cart request: one "product_attribute_{id}" key
            // per attribute with selected values, plus the quantity key.
            var attributesXml = new Dictionary<string, string>();
            if(ProductAttributes is not null)
            {
                foreach(var attribute in ProductAttributes)
                {
                    // CustomerEntersQty serves as the selection flag, toggled by AttributeChanged.
                    // Example: attribute 5 with values 11 and 13 selected gives
                    // "product_attribute_5" = "11,13".
                    var values = string.Join(',', attribute.Values.Where(v => v.CustomerEntersQty)
                                                           .Select(v => v.Id));
                    if(!string.IsNullOrWhiteSpace(values))
                    {
                        // Dictionary.Add throws on a repeated key, so attribute ids must be
                        // unique. Such an exception lands in the catch below as a generic error
                        // toast.
                        attributesXml.Add($"product_attribute_{attribute.Id}", values);
                    }

                    // A required attribute with no selected value aborts the whole request before
                    // any API call. Its CustomException message is shown as a long toast.
                    if(attribute.IsRequired && !attributesXml.Keys.Contains($"product_attribute_{attribute.Id}"))
                    {
                        throw new CustomException($"{attribute.Name} este obligatoriu");
                    }
                }
            }

            // Sends the larger of the chosen amount and the product minimum. Example: minimum 2
            // and amount 2 send "2".
            attributesXml.Add($"addtocart_{productDetailsModel.Id}.EnteredQuantity", $"{(AmountOfProducts > minimumAmountOfProducts ? AmountOfProducts : minimumAmountOfProducts)}");
            var (_, response) = await shoppingCartApiService.AddProductToCartAsync(ProductDetailsModel.Id, ShoppingCartType.Wishlist, attributesXml);
            // Only an explicit Success = false stops here; a null response continues to the
            // success steps.
            if(response is { Success: false })
            {
                throw new CustomException("Produsul nu a fost adăugat în lista de dorințe");
            }

            MainPagesContainerPage.TriggerShoppingCartItemsModified();

            ToastNotificationService.ShortAlert("Produsul a fost adăugat în lista de dorințe");

            await MainPagesContainerPage.PushPopupAsync(new ProductAddedToCartPopupPage(new ProductSimpleModel
            {
                Id = ProductDetailsModel.Id,
                Name = ProductDetailsModel.Name,
                ProductPrice = ProductDetailsModel.ProductPrice.Price,
                ProductPriceValue = ProductDetailsModel.ProductPrice.PriceValue
            }, ShoppingCartType.Wishlist), true);
        }
        catch(Exception e)
        {
            // CustomException messages are written for the user and shown as they are. Any other
            // error shows the generic message.
            if(e is CustomException c)
            {
                ToastNotificationService.LongAlert(c.Message);
            }
            else
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }
        finally
        {
            // Runs on every path, including the attribute validation exceptions, so the busy
            // indicator is always cleared.
            IsBusy = false;
        }
    }

    private static async Task ComparePressedAsync()
    {
        await MainPagesContainerPage.PushAsync(new CompareProductsPage());
    }

    /// <summary>
    /// Add product as basic one to cart
    /// </summary>
    private async Task AddToCartPressedAsync(object attachedObject)
    {
        try
        {
            IsBusy = true;
            // Two callers share this command. A ProductSimpleModel parameter means some other
            // listed product; any other parameter, null included, means the product shown on this
            // page.
            switch(attachedObject)
            {
                // The condition for adding a product with attributes
                case ProductSimpleModel simpleProduct:
                {
                    // The other product's full details are fetched to learn whether it has
                    // attributes.
                    var productDetailsModel = await productService.GetProductDetailsAsync(simpleProduct.Id);
                    // Products with attributes are not added directly. The attributes popup opens
                    // instead and receives the fetched model.
                    if(productDetailsModel.ProductAttributes?.Count > 0)
                    {
                        await MainPagesContainerPage.PushPopupAsync(new ProductAttributesPopupPage(productDetailsModel, productDetailsModel.ProductAttributes));

                        break;
                    }

                    // Adds through the shopping cart service with the product's own
                    // EnteredQuantity. This path ignores the quantity and attribute selections on
                    // this page.
                    await shoppingCartService.AddProductToCartAsync(simpleProduct.Id, ShoppingCartType.ShoppingCart, productDetailsModel.AddToCart.EnteredQuantity,
                                                                    productDetailsModel);
                    ToastNotificationService.ShortAlert("Produsul a fost adăugat în coșul de cumpărături");
                    await MainPagesContainerPage.PushPopupAsync(new ProductAddedToCartPopupPage(new ProductSimpleModel
                    {
                        Id = simpleProduct.Id,
                        Name = simpleProduct.Name,
                        ProductPrice = simpleProduct.ProductPrice,
                        ProductPriceValue = productDetailsModel.ProductPrice.PriceValue
                    }, ShoppingCartType.ShoppingCart));
                    break;
                }

                // The condition for the product details page
                default:
                {
                    // Builds the same attribute and quantity fields as the wishlist path,
                    // validating required attributes the same way.
                    var attributesXml = new Dictionary<string, string>();
                    if(ProductAttributes is not null)
                    {
                        foreach(var attribute in ProductAttributes)
                        {
                            var values = string.Join(',', attribute.Values.Where(v => v.CustomerEntersQty)
                                                                   .Select(v => v.Id));
                            if(!string.IsNullOrWhiteSpace(values))
                            {
                                attributesXml.Add($"product_attribute_{attribute.Id}", values);
                            }

                            // The key check runs after the add attempt, so a required attribute
                            // passes only when at least one of its values is selected.
                            if(attribute.IsRequired && !attributesXml.Keys.Contains($"product_attribute_{attribute.Id}"))
                            {
                                throw new CustomException($"{attribute.Name} este obligatoriu");
                            }
                        }
                    }

                    // Uses the larger of AmountOfProducts and minimumAmountOfProducts, as in the
                    // wishlist request.
                    attributesXml.Add($"addtocart_{productDetailsModel.Id}.EnteredQuantity", $"{(AmountOfProducts > minimumAmountOfProducts ? AmountOfProducts : minimumAmountOfProducts)}");
                    var (_, response) = await shoppingCartApiService.AddProductToCartAsync(ProductDetailsModel.Id, ShoppingCartType.ShoppingCart, attributesXml);
                    // A null response or Success=false means the item was not added. The cart
                    // refresh, tracking and popup only happen on success.
                    if(response is { Success: true })
                    {
                        MainPagesContainerPage.TriggerShoppingCartItemsModified();

                        // The AddToCart tracking event that follows is keyed by the id of the cart
                        // line whose ProductId matches this product, read from the returned cart.
                        // When no line matches, a null id is passed.
                        ToastNotificationService.ShortAlert("Produsul a fost adăugat în coșul de cumpărături");

                        // [START-3587] FACEBOOK CONVERSION TRACKING - ADD TO CART
                        await facebookConversionsService.TrackEventAsync(ApiConversionsEventType.AddToCart, response.Model.Items.FirstOrDefault(i => i.ProductId == ProductDetailsModel.Id)?.Id.ToString());
                        // [END-3587] FACEBOOK CONVERSION TRACKING - ADD TO CART

                        await MainPagesContainerPage.PushPopupAsync(new ProductAddedToCartPopupPage(new ProductSimpleModel
                        {
                            Id = ProductDetailsModel.Id,
                            Name = ProductDetailsModel.Name,
                            ProductPrice = ProductDetailsModel.ProductPrice.Price,
                            ProductPriceValue = ProductDetailsModel.ProductPrice.PriceValue
                        }, ShoppingCartType.ShoppingCart));
                    }
                    else
                    {
                        ToastNotificationService.ShortAlert("Produsul nu a fost adăugat în coșul de cumpărături");
                    }

                    break;
                }
            }
        }
        catch(Exception e)
        {
            if(e is CustomException c)
            {
                ToastNotificationService.LongAlert(c.Message);
            }
            else
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    private async Task ManufacturerPressedAsync()
    {
        // Only the first listed manufacturer is used. A product without manufacturers makes the
        // command do nothing.
        var manufacturerModel = ProductDetailsModel.ProductManufacturers.FirstOrDefault();
        if(manufacturerModel is null)
        {
            return;
        }

        // Opens the product list filtered by manufacturer id and name, with 0 passed as the first
        // argument.
        await MainPagesContainerPage.PushAsync(new ProductsPage(0, manufacturerModel.Id, manufacturerName: manufacturerModel.Name), true);
    }

    private Task IgnoreReviewNotificationPressedAsync(int productId)
    {
        // The timer is stopped before hiding, so a later tick cannot act on the notification. The
        // product id is recorded so FetchReviewNotificationAsync skips it next time.
        ProgressAnimationTimer?.Close();

        ReviewNotification.IsVisible = false;
        ReviewNotificationHelper.IgnoreReviewNotification(productId);

        return Task.CompletedTask;
    }

    private async Task AddReviewPressedAsync(int? productId)
    {
        // A null id comes from the page's own review button and targets the current product. A
        // non-null id comes with the review notification, which is hidden after the review page
        // has been pushed.
        await MainPagesContainerPage.PushAsync(new AddProductReviewPage(productId ?? productDetailsModel.Id));

        if(productId != null)
        {
            ReviewNotification.IsVisible = false;
        }
    }

    private static async Task ConnectPressedAsync()
    {
        var token = await SecureStorage.GetAsync(Defaults.TokenKey);
        // The stored token is read at press time and handed to the connect page; it may be null.
        await MainPagesContainerPage.PushAsync(new ConnectPage(token));
    }

    private async Task SubscribeBackInStockPressedAsync()
    {
        // A null or empty popup result, for example when it is dismissed, ends the flow without
        // any API call.
        var email = (await Application.Current.MainPage.ShowPopupAsync(new BackInStockSubscriptionPopupPage()))?.ToString();
        if(string.IsNullOrEmpty(email))
        {
            return;
        }

        // The subscription status is fetched fresh. Each guard below shows its own toast and
        // stops, in order: not registered, not allowed, already subscribed.
        var (_, model) = await backInStockSubscriptionApiService.GetProductSubscriptionAsync(productDetailsModel.Id);
        if(!model.IsCurrentCustomerRegistered)
        {
            ToastNotificationService.ShortAlert("Autentificați-vă pentru a putea fi anunțați");
            return;
        }

        if(!model.SubscriptionAllowed)
        {
            ToastNotificationService.ShortAlert("Acțiune nepermisă pentru produsul curent");
            return;
        }

        if(model.AlreadySubscribed)
        {
            ToastNotificationService.ShortAlert("Sunteți deja abonat pentru acest produs");
            return;
        }

        await backInStockSubscriptionApiService.SubscribeAsync(productDetailsModel.Id);
    }

    private static async Task AttributeInfoPressedAsync()
    {
        await MainPagesContainerPage.PushPopupAsync(new InfoPopupPage("Odată cu selectarea acestui serviciu luați la cunoștință că acest produs va fi desigilat. Ce este 0 gap? 0 gap este acel reglaj în care lamele sunt aliniate perfect încât să taie cât mai scurt posibil și în același timp să nu piște pielea."));
    }

    private static async Task AttributeBenefitsPressedAsync()
    {
        await MainPagesContainerPage.PushPopupAsync(new InfoPopupPage("Recomandăm acest serviciu deoarece am constatat că mai bine de 85% din aparate nu vin reglate perfect din fabrică. Tehnicianul nostru se va ocupa ca produsul tău să taie perfect!"));
    }
    /// <summary>
    /// No upper bound is applied here.
    /// </summary>
    private Task IncreaseQuantityPressedAsync()
    {
        AmountOfProducts++;

        return Task.CompletedTask;
    }

    private Task DecreaseQuantityPressedAsync()
    {
        // Never goes below the product's minimum. Example: minimum 1 and amount 1, so pressing
        // decrease leaves 1.
        if(AmountOfProducts > minimumAmountOfProducts)
        {
            AmountOfProducts--;
        }

        return Task.CompletedTask;
    }

    private async Task OneyPressedAsync()
    {
        // Passes the product's current price value to the installment details page. Attribute
        // price adjustments are not included.
        await MainPagesContainerPage.PushAsync(new OneyInstallmentDetailsPage(ProductDetailsModel.ProductPrice.PriceValue.DecimalValue));
    }

    private async static Task ConsultantPhonePressedAsync()
    {
        // A blank configured number makes the button do nothing rather than launch an empty tel:
        // URI.
        if(string.IsNullOrWhiteSpace(Defaults.ConsultantPhoneNumber))
        {
            return;
        }

        await Launcher.OpenAsync(new Uri("tel:" + Defaults.ConsultantPhoneNumber));
    }

    private async Task ShareOnFacebookPressedAsync()
    {
        // The shared link is the API base URL followed by the product's SeName.
        await CrossFacebookClient.Current.ShareAsync(new FacebookShareLinkContent(ProductDetailsModel.Name, new Uri($"{ApiDefaults.BaseApiUrl}/{ProductDetailsModel.SeName}")));
    }

    private async Task ShareOnWhatsAppPressedAsync()
    {
        try
        {
            // Only the product name is URL-encoded; the separator and link are appended as they
            // are. A launch failure, such as no handler for the scheme, shows the generic error.
            await Launcher.OpenAsync(new Uri($"whatsapp://send?text={System.Net.WebUtility.UrlEncode(ProductDetailsModel.Name)} - {ApiDefaults.BaseApiUrl}/{ProductDetailsModel.SeName}"));
        }
        catch(Exception)
        {
            ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
        }
    }

    private async Task ProductPressedAsync(object attachedObject)
    {
        // Three parameter types are accepted; any other value does nothing.
        switch(attachedObject)
        {
            case ProductSimpleModel product:
                await MainPagesContainerPage.PushAsync(new ProductDetailsPage(product.Id));
                break;
            // A bare id additionally stops the review notification timer and marks auto-hide as
            // disabled. The notification itself is not hidden.
            case int productId:
                await MainPagesContainerPage.PushAsync(new ProductDetailsPage(productId));
                ProgressAnimationTimer?.Close();
                IsAutoHideReviewNotificationDisabled = true;
                break;
            case ProductOverviewModel productOverview:
                await MainPagesContainerPage.PushAsync(new ProductDetailsPage(productOverview.Id));
                break;
        }
    }

    private Task SeeFullDescriptionPressedAsync()
    {
        // 300 lines is used as the expanded limit, and the fade gradient is removed with it.
        LongDescriptionLineCount = 300;
        ShowLongDescriptionGradient = false;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Sends a helpful vote. A null response ends quietly; otherwise the server's result text is
    /// shown and the returned totals replace the counts on the matching listed review.
    /// </summary>
    private async Task ThumbsUpPressedAsync(ProductReviewModel currentProductReview)
    {
        if(currentProductReview == null)
        {
            return;
        }

        try
        {
            var (_, response) = await productApiService.SetProductReviewHelpfulnessAsync(currentProductReview.Id, true);
            if(response == null)
            {
                return;
            }

            ToastNotificationService.ShortAlert(response.Result);

            // The review is looked up in ProductReviews by id. A review that is no longer listed,
            // for instance after the list was replaced, is left unchanged.
            var productReview = ProductReviews.FirstOrDefault(p => p.Id == currentProductReview.Id);
            if(productReview == null)
            {
                return;
            }

            productReview.Helpfulness.HelpfulNoTotal = response.TotalNo;
            productReview.Helpfulness.HelpfulYesTotal = response.TotalYes;
        }
        catch(Exception e)
        {
            // no action needed
        }
    }

    /// <summary>
    /// Mirrors ThumbsUpPressedAsync with a not-helpful vote. Here the null check sits inside the
    /// try, which makes no difference to the outcome.
    /// </summary>
    private async Task ThumbsDownPressedAsync(ProductReviewModel currentProductReview)
    {
        try
        {
            if(currentProductReview == null)
            {
                return;
            }

            var (_, response) = await productApiService.SetProductReviewHelpfulnessAsync(currentProductReview.Id, false);
            if(response == null)
            {
                return;
            }

            ToastNotificationService.ShortAlert(response.Result);

            var productReview = ProductReviews.FirstOrDefault(p => p.Id == currentProductReview.Id);
            if(productReview == null)
            {
                return;
            }

            productReview.Helpfulness.HelpfulNoTotal = response.TotalNo;
            productReview.Helpfulness.HelpfulYesTotal = response.TotalYes;
        }
        catch(Exception e)
        {
            // no action needed
        }
    }

    private Task LoadMoreReviewsPressedAsync()
    {
        // Replaces the three shown reviews with all fetched reviews in one assignment, so the
        // first three are not duplicated.
        ProductReviews = new ObservableRangeCollection<ProductReviewModel>(ExtraReviews);

        ShowLoadReviewsButton = false;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Receives a measured label height and adds it to the carousel block height. On Android only
    /// the first call counts; on other platforms every call adds again.
    /// </summary>
    public void AdjustRelatedProductsJCarouselsHeight(double labelHeight)
    {
        if(IsInitializedRelatedProductsJCarousels)
        {
            return;
        }

        RelatedProductsJCarouselsHeight += labelHeight;

        if(DeviceInfo.Platform == DevicePlatform.Android)
        {
            IsInitializedRelatedProductsJCarousels = true;
        }
    }

    /// <summary>
    /// Same accumulation rule as AdjustRelatedProductsJCarouselsHeight, applied to the
    /// also-purchased carousels.
    /// </summary>
    public void AdjustProductsAlsoPurchasedJCarouselsHeight(double labelHeight)
    {
        if(IsInitializedProductsAlsoPurchasedJCarousels)
        {
            return;
        }

        ProductsAlsoPurchasedJCarouselsHeight += labelHeight;

        if(DeviceInfo.Platform == DevicePlatform.Android)
        {
            IsInitializedProductsAlsoPurchasedJCarousels = true;
        }
    }

    /// <summary>
    /// Called with a tapped value and its new selection state. Parameters that are not attribute
    /// values, and values not found in any attribute, are ignored.
    /// </summary>
    public void AttributeChanged(object obj, bool isSelected)
    {
        if(obj is not ProductAttributeValueModel productAttributeValue)
        {
            return;
        }

        // Looks the value up again by id in ProductAttributes, so the flag is set on the instance
        // that the cart requests read.
        var attribute = ProductAttributes.FirstOrDefault(pa => pa.Values.Any(v => v.Id == productAttributeValue.Id));
        var value = attribute?.Values.FirstOrDefault(v => v.Id == productAttributeValue.Id);
        if(value == null)
        {
            return;
        }

        // This flag is what the wishlist and cart requests treat as selected.
        value.CustomerEntersQty = isSelected;

        // Adds the adjustment on select and subtracts it on deselect. Example: base 199.90 plus an
        // adjustment of 25 gives 224.90, and deselecting brings it back to 199.90.
        if(value.PriceAdjustmentValue != null)
        {
            productBasePrice = value.CustomerEntersQty ? productBasePrice + value.PriceAdjustmentValue.DecimalValue : productBasePrice - value.PriceAdjustmentValue.DecimalValue;
        }

        // Only the display string changes: the base rounded to two decimals followed by "lei". The
        // number is formatted with the current culture.
        ProductDetailsModel.ProductPrice.Price = $"{decimal.Round(productBasePrice, 2)} lei";
    }

    private async Task FetchCustomerRoleAsync()
    {
        // A stored role of "Connect" is treated the same as having no role.
        CustomerRole = await SecureStorage.GetAsync(Defaults.CustomerRoleKey);
        if(CustomerRole == "Connect")
        {
            CustomerRole = null;
        }
    }

    private async Task FetchProductAsync(int productId)
    {
        // The collapsed description state is reset before loading, so each product load starts
        // collapsed.
        LongDescriptionLineCount = 18;
        ShowLongDescriptionGradient = true;

        try
        {
            var (statusCode, response) = await productApiService.GetProductDetailsAsync(productId, ProductImageSize, ProductManufacturerImageSize);
            // A null response closes this page and skips everything else. The finally block still
            // turns the shimmer off.
            if(response == null)
            {
                await MainPagesContainerPage.PopAsync(true);
                return;
            }

            // The base price is taken from the raw response before mapping; AttributeChanged works
            // against it.
            productBasePrice = response.ProductDetailsModel.ProductPrice.PriceValue;

            ProductDetailsModel = App.Mapper.Map<ProductDetailsModelDto, ProductDetailsModel>(response.ProductDetailsModel);
            
            // The template path is compared case-insensitively; a match marks a ticket product.
            // This flag hides the installment option and changes the bottom margins in
            // InitializeAsync.
            IsTicketProduct = response.ProductTemplateViewPath.Equals("ProductTemplate.HumanitarianCase", StringComparison.InvariantCultureIgnoreCase);

            // Runs only after ProductDetailsModel is set, because the compare bar needs the
            // product id and CompareProductsEnabled.
            FetchCompareProducts();

            // The membership price flag stays on only when the adjusted price actually differs
            // from the regular price.
            ProductDetailsModel.HasMembershipPrice = ProductDetailsModel.HasMembershipPrice &&
                                                     ProductDetailsModel.SubscriptionBenefits.AdjustedPriceValue.DecimalValue !=
                                                     ProductDetailsModel.ProductPrice.PriceValue.DecimalValue;

            // Example: an EnteredQuantity of 0 gives amount 1 and minimum 1; an EnteredQuantity of
            // 3 gives 3 for both.
            AmountOfProducts = Math.Max(1, ProductDetailsModel.AddToCart.EnteredQuantity);
            minimumAmountOfProducts = AmountOfProducts;


            var productImages = new ObservableRangeCollection<MediaModel>();
            foreach(var pictureModel in this.productDetailsModel.PictureModels)
            {
                // Each picture gets a caching image source that stays valid for 5 hours. The same
                // source is copied into the media entry.
                pictureModel.Image = new UriImageSource()
                {
                    CachingEnabled = true,
                    CacheValidity = TimeSpan.FromHours(5),
                    Uri = new Uri(pictureModel.ImageUrl)
                };
                productImages.Add(new MediaModel
                {
                    ImageUrl = pictureModel.ImageUrl,
                    ThumbImageUrl = pictureModel.ThumbImageUrl,
                    FullSizeImageUrl = pictureModel.FullSizeImageUrl,
                    Title = pictureModel.Title,
                    AlternateText = pictureModel.AlternateText,
                    Image = pictureModel.Image
                });
            }

            // Videos are added after all pictures, so they always follow the images in the
            // gallery.
            foreach(var videoModel in this.productDetailsModel.VideoModels)
            {
                productImages.Add(new MediaModel
                {
                    IsVideo = true,
                    VideoUrl = videoModel.VideoUrl,
                    VideoThumbnailUrl = videoModel.VideoThumbnailUrl
                });
            }

            MediaModels = new ObservableRangeCollection<MediaModel>(productImages);
            // On iOS this flag is set regardless of the media count.
            HasMoreThanOneImage = Device.RuntimePlatform == "iOS" || MediaModels.Count > 1;

            // Tiers for a quantity of 1 are left out; only multi-unit tiers are listed.
            TierPricesList = new ObservableRangeCollection<TierPriceModel>(this.productDetailsModel.TierPrices
                                                                                .Where(tierPrice => tierPrice.Quantity > 1));

            // Without attributes ProductAttributes keeps its previous value, which is null on the
            // first load. The cart paths check for null before iterating.
            if(ProductDetailsModel.ProductAttributes.Count > 0)
            {
                ProductAttributes = new ObservableRangeCollection<ProductDetailsAttributeModel>(ProductDetailsModel.ProductAttributes
                                                                                                     .Select(attribute => new
                                                                                                         {
                                                                                                             attribute,
                                                                                                             values = attribute.Values.Select(value =>
                                                                                                             {
                                                                                                                 // Each value is copied into a display model.
                                                                                                                 // HasCheckBox follows the attribute's control type,
                                                                                                                 // and BorderColor uses the swatch color unless that
                                                                                                                 // color is white, in which case the "Gray14"
                                                                                                                 // resource is used.
                                                                                                                 var attributeValueModel = new ProductAttributeValueModel
                                                                                                                 {
                                                                                                                     Id = value.Id,
                                                                                                                     Name = value.Name,
                                                                                                                     PriceAdjustment = value.PriceAdjustment,
                                                                                                                     CustomerEntersQty = value.CustomerEntersQty,
                                                                                                                     HasCheckBox = attribute.AttributeControlType == AttributeControlTypeDto.CheckboxList,
                                                                                                                     PriceAdjustmentValue = value.PriceAdjustmentValue,
                                                                                                                     ColorSquaresRgb = value.ColorSquaresRgb,
                                                                                                                     BorderColor = value.ColorSquaresRgb != Color.White ? value.ColorSquaresRgb : (Color)Application.Current.Resources["Gray14"]
                                                                                                                 };
                                                                                                                 return attributeValueModel;
                                                                                                             }).ToList()
                                                                                                         })
                                                                                                     .Select(a => new ProductDetailsAttributeModel
                                                                                                         {
                                                                                                             Id = a.attribute.Id,
                                                                                                             Name = a.attribute.Name,
                                                                                                             Info = a.attribute.Id == 198 ? "Odată cu selectarea acestui serviciu luați la cunoștință că acest produs va fi desigilat. Ce este 0 gap? 0 gap este acel reglaj în care lamele sunt aliniate perfect încât să taie cât mai scurt posibil și în același timp să nu piște pielea." : null,
                                                                                                             Benefits = a.attribute.Id == 198 ? "Recomandăm acest serviciu deoarece am constatat că mai bine de 85% din aparate nu vin reglate perfect din fabrică. Tehnicianul nostru se va ocupa ca produsul tău să taie perfect!" : null,
                                                                                                             AttributeControlType = a.attribute.AttributeControlType,
                                                                                                             IsRequired = a.attribute.IsRequired,
                                                                                                             ValuesHeight = a.values.Count * 40,
                                                                                                             Values = new ObservableRangeCollection<ProductAttributeValueModel>(a.values),
                                                                                                             IsAdjustment = a.attribute.ProductAttributeId == Defaults.AdjustmentAttributeId
                                                                                                         }));
            }

            // Only the first specification group is shown. Rows alternate IsWhiteLabel starting
            // with true, so the first row is white, the second not, and so on.
            if(ProductDetailsModel.ProductSpecificationModel.Groups.Count > 0)
            {
                var specs = new List<SimpleProductSpecificationAttributeModel>();
                var white = true;
                foreach(var specAttribute in ProductDetailsModel.ProductSpecificationModel.Groups[0].Attributes)
                {
                    var attributeValueRaw = string.Empty;
                    for(var i = 0; i < specAttribute.Values.Count; i++)
                    {
                        // Joins the raw values with ", " and no trailing separator. Example:
                        // values "A" and "B" give "A, B".
                        attributeValueRaw += i < specAttribute.Values.Count - 1 ? $"{specAttribute.Values[i].ValueRaw}, " : specAttribute.Values[i].ValueRaw;
                    }

                    var simpleSpecAttribute = new SimpleProductSpecificationAttributeModel
                    {
                        Id = specAttribute.Id,
                        Name = specAttribute.Name,
                        ValueRaw = attributeValueRaw,
                        IsWhiteLabel = white
                    };
                    white = !white;
                    specs.Add(simpleSpecAttribute);
                }

                ProductSpecificationsAttributeGroupModel = new ObservableRangeCollection<SimpleProductSpecificationAttributeModel>(specs);
            }

            // A pre-order shows its start date in local time, or today plus the default number of
            // days when no start date is given. Either way the date is formatted with the Romanian
            // culture.
            if(ProductDetailsModel.AddToCart.AvailableForPreOrder)
            {
                EstimatedShipping = (ProductDetailsModel.AddToCart.PreOrderAvailabilityStartDateTimeUtc?.ToLocalTime() ?? DateTime.Now.AddDays(Defaults.DefaultPreorderEstimatedShippingNumberOfDays))
                                    .ToString("dddd, d MMMM", new CultureInfo("ro-RO"));
            }
            else
            {
                // A regular product shows its availability start date when one is set. Otherwise
                // the date depends on the weekday and on whether the time is before the hand-over
                // threshold. Examples: Thursday before the threshold gives +1 (Friday) and after
                // it +4 (Monday); Friday before gives +3 (Monday) and after +4 (Tuesday); Saturday
                // gives +3 and Sunday +2, both landing on Tuesday.
                EstimatedShipping = ProductDetailsModel.AddToCart.PreOrderAvailabilityStartDateTimeUtc is not null
                                        ? ProductDetailsModel.AddToCart.PreOrderAvailabilityStartDateTimeUtc.Value.ToLocalTime()
                                                             .ToString("dddd, d MMMM", new CultureInfo("ro-RO"))
                                        : DateTime.Today
                                                  .AddDays(DateTime.Today.DayOfWeek switch
                                                  {
                                                      DayOfWeek.Sunday => 2,
                                                      DayOfWeek.Monday => DateTime.Now.TimeOfDay < Defaults.SameDayPackageHandOverTimeOfDayThreshold ? 1 : 2,
                                                      DayOfWeek.Tuesday => DateTime.Now.TimeOfDay < Defaults.SameDayPackageHandOverTimeOfDayThreshold ? 1 : 2,
                                                      DayOfWeek.Wednesday => DateTime.Now.TimeOfDay < Defaults.SameDayPackageHandOverTimeOfDayThreshold ? 1 : 2,
                                                      DayOfWeek.Thursday => DateTime.Now.TimeOfDay < Defaults.SameDayPackageHandOverTimeOfDayThreshold ? 1 : 4,
                                                      DayOfWeek.Friday => DateTime.Now.TimeOfDay < Defaults.SameDayPackageHandOverTimeOfDayThreshold ? 3 : 4,
                                                      DayOfWeek.Saturday => 3,
                                                      _ => 0
                                                  })
                                                  .ToString("dddd, d MMMM", new CultureInfo("ro-RO"));
            }

            // Awaited here, so the review summary and ProductReviews are filled before
            // InitializeAsync computes the review margins.
            await FetchReviewsAsync(productId);
            // Romanian plural wording: 0 gives "0 recenzii" and 1 gives "1 recenzie". 5 and 101
            // get no "de" because their remainder modulo 100 is between 1 and 19. 20 and 200 give
            // "20 de recenzii" and "200 de recenzii".
            TotalReviewsText = $"{ProductDetailsModel.ProductReviewOverview.TotalReviews} {(ProductDetailsModel.ProductReviewOverview.TotalReviews == 0 || ProductDetailsModel.ProductReviewOverview.TotalReviews % 100 is >= 1 and <= 19 ? "" : "de ")}" +
                               $"{(ProductDetailsModel.ProductReviewOverview.TotalReviews == 1 ? $"recenzie" : "recenzii")}";
            // Average of RatingSum over TotalReviews, or 0 when there are no reviews, which avoids
            // dividing by zero. Example: sum 46 over 10 reviews gives 4.6.
            ProductRating = ProductDetailsModel.ProductReviewOverview.TotalReviews != 0 ? (decimal)ProductDetailsModel.ProductReviewOverview.RatingSum / ProductDetailsModel.ProductReviewOverview.TotalReviews : 0;

            var manufacturer = ProductDetailsModel.ProductManufacturers.FirstOrDefault();
            // The logo URL is read from the first manufacturer's custom properties under
            // "PictureUrl". When it is absent, ManufacturerImageUrl keeps its current value.
            if(manufacturer?.CustomProperties.TryGetValue("PictureUrl", out var pictureUrl) ?? false)
            {
                ManufacturerImageUrl = pictureUrl.ToString();
            }

            // Stock availability

            var (stockStatusCode, stockQuantityModel) = await productApiService.GetStockQuantityMessageAsync(response.ProductDetailsModel.Id);
            // A non-OK stock response falls back to a plain in-stock or out-of-stock text based on
            // InStock.
            StockQuantityMessage = stockStatusCode == HttpStatusCode.OK ? stockQuantityModel.StockAvailability : ProductDetailsModel.InStock ? "În stoc" : "Stoc epuizat";
            // In stock with a message of at most 7 characters is green, so the fallback "În stoc",
            // exactly 7 characters, is green. A longer in-stock message is orange, and out of
            // stock uses OutOfStockColor.
            StockLabelColor = ProductDetailsModel.InStock ?
                                  StockQuantityMessage.Length <= 7 ?
                                      (Color)Application.Current.Resources["Green"] :
                                      (Color)Application.Current.Resources["Orange"] : (Color)Application.Current.Resources["OutOfStockColor"];
        }
        catch
        {
            // Any failure in the steps above, including the stock request, ends the load with a
            // generic toast. Later fields in the method stay unset.
            ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
        }
        finally
        {
            // The shimmer is turned off on every path. The carousel, attachment and correlated
            // product fetches also turn it off in their finally blocks.
            IsVisibleShimmer = false;
        }
    }

    private void FetchCompareProducts()
    {
        // Reads the locally stored compare list; no API call is made.
        var compareProductsModel = CompareProductsHelper.GetCompareProductsModel();
        var products = compareProductsModel.Products;

        CompareProductsImagesUrls = new ObservableRangeCollection<CompareProductImageModel>(products
                                                                                                .Select(product => new CompareProductImageModel
                                                                                                {
                                                                                                    ImageUrl = product.ImageUrl
                                                                                                }).ToList());
        // Example: 1 gives "1 produs" and 3 give "3 produse"; 0 also gives "0 produs".
        NumberOfCompareProducts = $"{products.Count} produs{(products.Count > 1 ? "e" : string.Empty)}";
        // The bar shows only when the list has items, comparing is enabled, and this product is in
        // the list. The id lookup runs only after the model null check has passed, so it never
        // reads a null model.
        ShowCompareProductsBar = products.Count > 0 && (ProductDetailsModel?.CompareProductsEnabled ?? false) && products.FirstOrDefault(product => product.Id == ProductDetailsModel.Id) is not null;
    }

    private async Task FetchProductShippingMethodsAsync()
    {
        try
        {
            var shippingMethods = await productService.GetProductShippingMethodsAsync(ShippingMethodImageSize);
            // Only methods flagged ShowOnProductPage are listed. On error ShippingMethods keeps
            // its previous value.
            ShippingMethods = new ObservableRangeCollection<ProductShippingMethod>(shippingMethods.Where(s => s.ShowOnProductPage));
        }
        catch(Exception e)
        {
            if(e is CustomException c)
            {
                ToastNotificationService.LongAlert(c.Message);
            }
            else
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }
    }

    private async Task FetchReviewNotificationAsync()
    {
        try
        {
            // Check if there is a logged-in user
            var (email, password, externalAccessToken) = await (Task.Run(async () => await SecureStorage.GetAsync(Defaults.EmailKey)),
                                           Task.Run(async () => await SecureStorage.GetAsync(Defaults.SecretKey)),
                                           Task.Run(async () => await SecureStorage.GetAsync(Defaults.ExternalAccessTokenKey)));
            // Without a stored email and a password or external access token no notification is requested.
            if(string.IsNullOrWhiteSpace(email) || (string.IsNullOrWhiteSpace(password) && string.IsNullOrWhiteSpace(externalAccessToken)))
            {
                return;
            }

            // Check if there is a review notification
            var reviewNotification = await productService.GetReviewNotificationAsync((int)(92 * Xamarin.Forms.Device.Info.ScalingFactor));
            // No notification, or one for a product the user chose to ignore, leaves
            // ReviewNotification unchanged and hidden.
            if(reviewNotification == null || ReviewNotificationHelper.IsIgnoredReviewNotification(reviewNotification.ProductId))
            {
                return;
            }

            ReviewNotification = reviewNotification;
            // Making it visible here is what lets InitializeAsync start the auto-hide timer.
            ReviewNotification.IsVisible = true;
        }
        catch(Exception e)
        {
            if(e is CustomException c)
            {
                ToastNotificationService.LongAlert(c.Message);
            }
            else
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }
    }

    private async Task FetchReviewsAsync(int productId)
    {
        try
        {
            var (_, productReviews) = await productApiService.GetProductReviewsAsync(productId);
            // No reviews produce an empty summary object rather than null, so bindings still get a
            // ReviewBoxDetails and the division below is never reached with a zero count.
            if(productReviews == null || productReviews.Items.Count <= 0)
            {
                ReviewBoxDetails = new ReviewBoxDetails();
                return;
            }

            var reviewsCollection = new List<ProductReviewModel>();
            var reviewBoxDetails = new ReviewBoxDetails
            {
                ReviewNumber = 0,
                ReviewOneStarNumber = 0,
                ReviewTwoStarNumber = 0,
                ReviewThreeStarNumber = 0,
                ReviewFourStarNumber = 0,
                ReviewFiveStarNumber = 0
            };

            var allReviews = App.Mapper.Map<List<ProductReviewModel>>(productReviews.Items);
            // Only the first three reviews are listed at first. With more than three, ExtraReviews
            // holds all of them and the load-more button appears.
            if(allReviews.Count > 3)
            {
                for(var i = 0; i < 3; i++)
                {
                    reviewsCollection.Add(allReviews[i]);
                }

                ExtraReviews = new List<ProductReviewModel>(allReviews);
            }
            else
            {
                reviewsCollection.AddRange(allReviews);
            }

            ProductReviews = new ObservableRangeCollection<ProductReviewModel>(reviewsCollection);

            // ExtraReviews stays null when three or fewer reviews exist, and a null count compares
            // as false, hiding the button.
            ShowLoadReviewsButton = ExtraReviews?.Count > 3;

            // Counts are taken from the raw API items. A rating outside 1 to 5 still raises
            // ReviewNumber but lands in no star bucket.
            foreach(var review in productReviews.Items)
            {
                reviewBoxDetails.ReviewNumber += 1;

                switch(review.Rating)
                {
                    case 1:
                        reviewBoxDetails.ReviewOneStarNumber += 1;
                        break;
                    case 2:
                        reviewBoxDetails.ReviewTwoStarNumber += 1;
                        break;
                    case 3:
                        reviewBoxDetails.ReviewThreeStarNumber += 1;
                        break;
                    case 4:
                        reviewBoxDetails.ReviewFourStarNumber += 1;
                        break;
                    case 5:
                        reviewBoxDetails.ReviewFiveStarNumber += 1;
                        break;
                }
            }

            // Weighted star sum divided by the review count. Example: 6 five-star and 4 four-star
            // reviews give (30 + 16) / 10 = 4.6.
            var reviewMedia = reviewBoxDetails.ReviewOneStarNumber + reviewBoxDetails.ReviewTwoStarNumber * 2 +
                              reviewBoxDetails.ReviewThreeStarNumber * 3 + reviewBoxDetails.ReviewFourStarNumber * 4 +
                              reviewBoxDetails.ReviewFiveStarNumber * 5;
            reviewBoxDetails.ReviewMedia = (double)reviewMedia / reviewBoxDetails.ReviewNumber;

            ReviewBoxDetails = reviewBoxDetails;

            // The full bar width is the screen width minus 183, and each star row gets its share
            // of it. Example: width 390 gives 207, so 6 of 10 five-star reviews give 207 * 6 / 10
            // = 124.2.
            var ratingProgressFrameWidth = Device.Info.ScaledScreenSize.Width - 183;
            FiveStarsRatingProgressFrameWidth = ratingProgressFrameWidth * reviewBoxDetails.ReviewFiveStarNumber / reviewBoxDetails.ReviewNumber;
            FourStarsRatingProgressFrameWidth = ratingProgressFrameWidth * reviewBoxDetails.ReviewFourStarNumber / reviewBoxDetails.ReviewNumber;
            ThreeStarsRatingProgressFrameWidth = ratingProgressFrameWidth * reviewBoxDetails.ReviewThreeStarNumber / reviewBoxDetails.ReviewNumber;
            TwoStarsRatingProgressFrameWidth = ratingProgressFrameWidth * reviewBoxDetails.ReviewTwoStarNumber / reviewBoxDetails.ReviewNumber;
            OneStarRatingProgressFrameWidth = ratingProgressFrameWidth * reviewBoxDetails.ReviewOneStarNumber / reviewBoxDetails.ReviewNumber;
        }
        catch
        {
            ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
        }
    }

    private async Task<ObservableRangeCollection<JCarouselModel>> FetchWidgetZoneJCarouselsAsync(string widgetZone)
    {
        try
        {
            // Requests a single zone for this product and uses the items of the first returned
            // group. A missing group gives an empty collection.
            var jCarouselsModel = await sevenSpikesService.GetJCarouselsByWidgetZonesAsync(new List<string> { widgetZone }, ProductId, JCarouselImageSize);
            return new ObservableRangeCollection<JCarouselModel>(jCarouselsModel.FirstOrDefault()?.Items ?? new List<JCarouselModel>());
        }
        catch(Exception e)
        {
            if(e is CustomException c)
            {
                ToastNotificationService.LongAlert(c.Message);
            }
            else
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }
        finally
        {
            IsVisibleShimmer = false;
        }

        // Reached only after an exception. The caller always gets a collection, possibly empty,
        // and never null.
        return new ObservableRangeCollection<JCarouselModel>();
    }

    private async Task<ObservableRangeCollection<AttachmentModel>> FetchAttachmentsAsync()
    {
        try
        {
            var attachments = await sevenSpikesService.GetAttachmentsAsync(ProductId);
            // A null result or null attachment list becomes an empty collection, so
            // Attachments.Any() in InitializeAsync is safe.
            return new ObservableRangeCollection<AttachmentModel>(attachments?.Attachments ?? new List<AttachmentModel>());
        }
        catch(Exception e)
        {
            if(e is CustomException c)
            {
                ToastNotificationService.LongAlert(c.Message);
            }
            else
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }
        finally
        {
            IsVisibleShimmer = false;
        }

        return new ObservableRangeCollection<AttachmentModel>();
    }

    private async Task<ObservableRangeCollection<ProductOverviewModel>> FetchCorrelatedProductsAsync()
    {
        try
        {
            // Images are requested at CorrelatedProductImageSize from the constructor.
            var (_, response) = await productApiService.GetCorrelatedProductsAsync(ProductId, CorrelatedProductImageSize);
            if(response == null)
            {
                return new ObservableRangeCollection<ProductOverviewModel>();
            }

            // A null mapping result is replaced with an empty list. Errors fall through to the
            // empty collection at the end.
            var correlatedProducts = App.Mapper.Map<List<ProductOverviewModel>>(response);
            return new ObservableRangeCollection<ProductOverviewModel>(correlatedProducts ?? new List<ProductOverviewModel>());
        }
        catch(Exception e)
        {
            if(e is CustomException c)
            {
                ToastNotificationService.LongAlert(c.Message);
            }
            else
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }
        finally
        {
            IsVisibleShimmer = false;
        }

        return new ObservableRangeCollection<ProductOverviewModel>();
    }

    private async Task DownloadAttachmentAsync(int downloadId)
    {
        // Busy is set before the try, and the finally clears it on every exit, including when no
        // attachment matches.
        IsBusy = true;
        try
        {
            ToastNotificationService.LongAlert("Se descarcă...");

            // The attachment name becomes the saved file name. An unknown download id ends the
            // command without a download after the "Se descarcă..." toast has already appeared.
            var attachment = Attachments.FirstOrDefault(a => a.DownloadId == downloadId);
            if(attachment == null)
            {
                return;
            }

            // The file is fetched from the API base URL's attachment endpoint with the download id
            // as a query parameter and an empty header dictionary.
            await DependencyService.Get<ILocalStorageService>()
                                   .DownloadFileAsync($"{ApiDefaults.BaseApiUrl}/Attachment/DownloadFile?downloadId={downloadId}", attachment.Name, new Dictionary<string, string>());
        }
        finally
        {
            IsBusy = false;
        }
    }
}
