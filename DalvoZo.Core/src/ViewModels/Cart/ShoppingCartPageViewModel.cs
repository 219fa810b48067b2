using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.ApiClient.Services.ShoppingCart;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Discount;
using DalvoZo.Core.Models.Gifts;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.Services.Products;
using DalvoZo.Core.Services.SevenSpikes;
using DalvoZo.Core.Services.ShoppingCart;
using DalvoZo.Core.ViewModels.Common;
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Checkout;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Cart
{
    public sealed partial class ShoppingCartPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Injected services as this class uses them: the gifts service lists and selects gifts,
        /// the product service supplies product details, the carousel service loads widget-zone
        /// carousels, the cart API service posts cart, coupon and attribute forms, and the cart
        /// service returns item counts and adds products.
        /// </summary>
        private readonly IGiftsApiService giftsApiService;
        private readonly IProductService productService;
        private readonly ISevenSpikesService sevenSpikesService;
        private readonly IShoppingCartApiService shoppingCartApiService;
        private readonly IShoppingCartService shoppingCartService;

        /// <summary>
        /// Backing fields for the bindable properties below. Most setters raise a change
        /// notification on every assignment, even when the value is the same.
        /// </summary>
        private ObservableRangeCollection<ShoppingCartItemModel> shoppingCartItems;
        private JCarouselModel carouselCartJCarouselModel;
        private ObservableRangeCollection<ProductDetailsAttributeModel> shoppingCartAttributes;
        private double jCarouselFrameWidth;
        private double jCarouselImageHeight;
        private double carouselCartJCarouselCollectionHeight;
        private double giftsCarouselHeight;
        private GiftsModel gifts;
        private ObservableRangeCollection<DiscountInfoModel> discountInfoList;
        private string couponCode;
        /// <summary>
        /// Free-shipping threshold, read from the cart's FreeShippingOver custom property. It is
        /// zero when the cart has none, and UpdatePriceAsync then hides the free-shipping box.
        /// </summary>
        private decimal freeTransportXValue;
        private decimal freeTransportRemainValue;
        private bool discountVisible;
        private string totalPrice;
        private string subTotalPrice;
        private string dispatchPrice;
        private string bonusPoints;
        private string discount;
        private bool isVisibleFreeTransportBox;
        private double subtotalProgressFrameWidth;
        private decimal subTotal;
        private string totalDiscount;
        private string shippingMethod;
        private bool showShippingBit;
        private double giftSubtotalFrameWidth;
        private bool giftsAreVisible;
        private bool showNextStepGift;
        private double shoppingCartItemsCollectionHeight;
        private double appliedCouponCodesCollectionHeight;
        private double shoppingCartAttributesCollectionHeight;
        private bool showTopBar;
        private string currency;
        private CurrencyPosition currencyPosition;
        /// <summary>
        /// The PriceModel fields are null whenever UpdatePriceAsync sees an amount that is not
        /// positive. For the discount they are null unless the amount is negative. Bindings must
        /// therefore handle null.
        /// </summary>
        private PriceModel totalPriceValue;
        private PriceModel subTotalPriceValue;
        private PriceModel dispatchPriceValue;
        private PriceModel discountValue;
        private PriceModel redeemedRewardPointsAmountValue;
        private int redeemedRewardPoints;
        private bool isVisibleContestContent;
        private decimal contestSignUpRemainValue;
        private double contestSubtotalProgressFrameWidth;
        private double eupTranslationX;
        private Color contestColor;

        public ShoppingCartPageViewModel(
            IGiftsApiService giftsApiService,
            IProductService productService,
            ISevenSpikesService sevenSpikesService,
            IShoppingCartService shoppingCartService,
            IShoppingCartApiService shoppingCartApiService)
            : base(true)
        {
            this.giftsApiService = giftsApiService;
            this.productService = productService;
            this.sevenSpikesService = sevenSpikesService;
            this.shoppingCartService = shoppingCartService;
            this.shoppingCartApiService = shoppingCartApiService;

            // Set together with the true passed to the base constructor. What either does is
            // decided in BaseViewModel, not here.
            MultipleInitializations = true;

            // Carousel card width from the screen width. On a phone 390 units wide: (390 - 78) /
            // 2.5 = 124.8. On a tablet 800 wide: (800 - 104) / 3.5 ≈ 198.9. The heights below add
            // fixed offsets to it, so the phone example gives an image height of 144.8, a
            // collection height of 333.8 and a gifts carousel height of 264.8.
            JCarouselFrameWidth = Device.Idiom == TargetIdiom.Tablet ? (Device.Info.ScaledScreenSize.Width - 104D) / 3.5D : (Device.Info.ScaledScreenSize.Width - 78D) / 2.5D;
            JCarouselImageHeight = JCarouselFrameWidth + 20D;
            CarouselCartJCarouselCollectionHeight = JCarouselImageHeight + 189D;
            GiftsCarouselHeight = JCarouselImageHeight + 120D;

            // Pixel sizes requested from the server for images. At scaling factor 3, product
            // images are 90 × 3 = 270. The phone carousel gives (124.8 + 20) × 3 = 434.4, which
            // Convert.ToInt32 rounds to 434. ProductImageSize goes to GetShoppingCartAsync, and
            // JCarouselImageSize goes to the gifts and carousel calls.
            ProductImageSize = Convert.ToInt32(90D * Device.Info.ScalingFactor);
            JCarouselImageSize = Convert.ToInt32((JCarouselFrameWidth + (Device.Idiom == TargetIdiom.Tablet ? 28 : 20)) * Device.Info.ScalingFactor);

            // Starting with an empty collection keeps the ShoppingCartItems.Count checks in
            // InitializeAsync and RefreshPulledAsync valid when FetchShoppingCartItemsAsync
            // returns before assigning, for example on a null cart or an exception.
            ShoppingCartItems = new ObservableRangeCollection<ShoppingCartItemModel>();
            ShowShippingBit = true;
            // The gift flags start true. FetchAvailableGiftsAsync turns them off when there are no
            // gifts. The contest values are copied from App here once, and no method in this class
            // reads App for them again.
            GiftsAreVisible = true;
            ShowNextStepGift = true;
            IsVisibleContestContent = App.IsVisibleContestContent;
            ContestColor = App.ContestColor;
        }

        /// <summary>
        /// Fixed at construction: there is no setter, so a later screen-size change does not alter
        /// the requested image sizes.
        /// </summary>
        private int ProductImageSize { get; }
        private int JCarouselImageSize { get; }

        /// <summary>
        /// When true, InitializeAsync reloads the carousel even after IsInitialized has been set.
        /// </summary>
        public bool IsRefreshingAfterLoggedIn { get; set; }

        /// <summary>
        /// InitializeAsync and RefreshPulledAsync assign this only when the cart has items. Its
        /// setter raises no change notification. CarouselCartJCarouselModel, which does notify,
        /// holds its first entry.
        /// </summary>
        public ObservableRangeCollection<JCarouselModel> CarouselCartJCarousels { get; set; }

        public Color ContestColor
        {
            get => contestColor;
            set
            {
                // ContestColor and SubTotal are the only setters in this class that skip the
                // notification when the value is unchanged. Color is compared with Equals.
                if (value.Equals(contestColor))
                {
                    return;
                }

                contestColor = value;
                OnPropertyChanged(nameof(ContestColor));
            }
        }

        /// <summary>
        /// Horizontal offset computed in UpdatePriceAsync from the subtotal's progress towards
        /// App.ContestSignUpValue. It stops growing once the subtotal reaches that value.
        /// </summary>
        public double EupTranslationX
        {
            get => eupTranslationX;
            set
            {
                eupTranslationX = value;
                OnPropertyChanged(nameof(EupTranslationX));
            }
        }

        /// <summary>
        /// Contest progress bar width: the usable width × subtotal / App.ContestSignUpValue, set in
        /// UpdatePriceAsync.
        /// </summary>
        public double ContestSubtotalProgressFrameWidth
        {
            get => contestSubtotalProgressFrameWidth;
            set
            {
                contestSubtotalProgressFrameWidth = value;
                OnPropertyChanged(nameof(ContestSubtotalProgressFrameWidth));
            }
        }

        /// <summary>
        /// App.ContestSignUpValue minus the subtotal. It turns negative once the subtotal passes
        /// the sign-up value.
        /// </summary>
        public decimal ContestSignUpRemainValue
        {
            get => contestSignUpRemainValue;
            set
            {
                contestSignUpRemainValue = value;
                OnPropertyChanged(nameof(ContestSignUpRemainValue));
            }
        }

        public bool IsVisibleContestContent
        {
            get => isVisibleContestContent;
            set
            {
                isVisibleContestContent = value;
                OnPropertyChanged(nameof(IsVisibleContestContent));
            }
        }

        public int RedeemedRewardPoints
        {
            get => redeemedRewardPoints;
            set
            {
                redeemedRewardPoints = value;
                OnPropertyChanged(nameof(RedeemedRewardPoints));
            }
        }

        public PriceModel RedeemedRewardPointsAmountValue
        {
            get => redeemedRewardPointsAmountValue;
            set
            {
                redeemedRewardPointsAmountValue = value;
                OnPropertyChanged(nameof(RedeemedRewardPointsAmountValue));
            }
        }

        public PriceModel TotalPriceValue
        {
            get => totalPriceValue;
            set
            {
                totalPriceValue = value;
                OnPropertyChanged(nameof(TotalPriceValue));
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

        public bool ShowTopBar
        {
            get => showTopBar;
            set
            {
                showTopBar = value;
                OnPropertyChanged(nameof(ShowTopBar));
            }
        }

        /// <summary>
        /// Sum over the attributes of 32 plus 40 per value, set in FetchShoppingCartItemsAsync. For
        /// example, attributes with 2 and 3 values give (32 + 80) + (32 + 120) = 264.
        /// </summary>
        public double ShoppingCartAttributesCollectionHeight
        {
            get => shoppingCartAttributesCollectionHeight;
            set
            {
                shoppingCartAttributesCollectionHeight = value;
                OnPropertyChanged(nameof(ShoppingCartAttributesCollectionHeight));
            }
        }

        /// <summary>
        /// 32 units per coupon in DiscountInfoList.
        /// </summary>
        public double AppliedCouponCodesCollectionHeight
        {
            get => appliedCouponCodesCollectionHeight;
            set
            {
                appliedCouponCodesCollectionHeight = value;
                OnPropertyChanged(nameof(AppliedCouponCodesCollectionHeight));
            }
        }

        public double ShoppingCartItemsCollectionHeight
        {
            get => shoppingCartItemsCollectionHeight;
            set
            {
                shoppingCartItemsCollectionHeight = value;
                OnPropertyChanged(nameof(ShoppingCartItemsCollectionHeight));
            }
        }

        public ObservableRangeCollection<ShoppingCartItemModel> ShoppingCartItems
        {
            get => shoppingCartItems;
            set
            {
                shoppingCartItems = value;
                OnPropertyChanged(nameof(ShoppingCartItems));
            }
        }

        /// <summary>
        /// Mapped from the gifts response. GiftPressedAsync flips the Selected flags on its entries
        /// in place and does not replace Gifts.
        /// </summary>
        public GiftsModel Gifts
        {
            get => gifts;
            private set
            {
                gifts = value;
                OnPropertyChanged(nameof(Gifts));
            }
        }

        public bool GiftsAreVisible
        {
            get => giftsAreVisible;
            set
            {
                giftsAreVisible = value;
                OnPropertyChanged(nameof(GiftsAreVisible));
            }
        }

        /// <summary>
        /// These four layout sizes are set in the constructor. GiftsCarouselHeight is set again in
        /// FetchAvailableGiftsAsync, to 0 or to image height + 190.
        /// </summary>
        public double CarouselCartJCarouselCollectionHeight
        {
            get => carouselCartJCarouselCollectionHeight;
            private set
            {
                carouselCartJCarouselCollectionHeight = value;
                OnPropertyChanged(nameof(CarouselCartJCarouselCollectionHeight));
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

        public double GiftsCarouselHeight
        {
            get => giftsCarouselHeight;
            private set
            {
                giftsCarouselHeight = value;
                OnPropertyChanged(nameof(GiftsCarouselHeight));
            }
        }

        /// <summary>
        /// True only while the free-shipping threshold is above the subtotal, and only when both
        /// are positive.
        /// </summary>
        public bool IsVisibleFreeTransportBox
        {
            get => isVisibleFreeTransportBox;
            set
            {
                isVisibleFreeTransportBox = value;
                OnPropertyChanged(nameof(IsVisibleFreeTransportBox));
            }
        }

        public double SubtotalProgressFrameWidth
        {
            get => subtotalProgressFrameWidth;
            set
            {
                subtotalProgressFrameWidth = value;
                OnPropertyChanged(nameof(SubtotalProgressFrameWidth));
            }
        }

        /// <summary>
        /// Progress between the previous gift tier and the next one, set in
        /// FetchAvailableGiftsAsync. It keeps its old value when there is no next tier.
        /// </summary>
        public double GiftSubtotalFrameWidth
        {
            get => giftSubtotalFrameWidth;
            set
            {
                giftSubtotalFrameWidth = value;
                OnPropertyChanged(nameof(GiftSubtotalFrameWidth));
            }
        }

        private decimal SubTotal
        {
            get => subTotal;
            set
            {
                if (subTotal == value)
                {
                    return;
                }

                subTotal = value;
                OnPropertyChanged(nameof(SubTotal));
            }
        }

        public string TotalDiscount
        {
            get => totalDiscount;
            set
            {
                totalDiscount = value;
                OnPropertyChanged(nameof(TotalDiscount));
            }
        }

        public ObservableRangeCollection<ProductDetailsAttributeModel> ShoppingCartAttributes
        {
            get => shoppingCartAttributes;
            set
            {
                shoppingCartAttributes = value;
                OnPropertyChanged(nameof(ShoppingCartAttributes));
            }
        }

        /// <summary>
        /// Coupons applied with codes. RemoveCouponCommand takes one of these entries and posts its
        /// Id.
        /// </summary>
        public ObservableRangeCollection<DiscountInfoModel> DiscountInfoList
        {
            get => discountInfoList;
            set
            {
                discountInfoList = value;
                OnPropertyChanged(nameof(DiscountInfoList));
            }
        }

        private decimal FreeTransportXValue
        {
            get => freeTransportXValue;
            set
            {
                freeTransportXValue = value;
                OnPropertyChanged(nameof(FreeTransportXValue));
            }
        }

        /// <summary>
        /// Threshold minus subtotal. It goes negative once the subtotal passes the threshold, and
        /// the box is hidden by then.
        /// </summary>
        public decimal FreeTransportRemainValue
        {
            get => freeTransportRemainValue;
            set
            {
                freeTransportRemainValue = value;
                OnPropertyChanged(nameof(FreeTransportRemainValue));
            }
        }

        /// <summary>
        /// The string totals are the server's formatted text. The matching ...Value properties hold
        /// the split-part models built in UpdatePriceAsync.
        /// </summary>
        public string TotalPrice
        {
            get => totalPrice;
            set
            {
                totalPrice = value;
                OnPropertyChanged(nameof(TotalPrice));
            }
        }

        public string SubTotalPrice
        {
            get => subTotalPrice;
            set
            {
                subTotalPrice = value;
                OnPropertyChanged(nameof(SubTotalPrice));
            }
        }

        public PriceModel SubTotalPriceValue
        {
            get => subTotalPriceValue;
            set
            {
                subTotalPriceValue = value;
                OnPropertyChanged(nameof(SubTotalPriceValue));
            }
        }

        /// <summary>
        /// The server's formatted shipping cost, or a fixed label when that text is a zero amount
        /// in lei.
        /// </summary>
        public string DispatchPrice
        {
            get => dispatchPrice;
            set
            {
                dispatchPrice = value;
                OnPropertyChanged(nameof(DispatchPrice));
            }
        }

        public PriceModel DispatchPriceValue
        {
            get => dispatchPriceValue;
            set
            {
                dispatchPriceValue = value;
                OnPropertyChanged(nameof(DispatchPriceValue));
            }
        }

        /// <summary>
        /// Null when the order earns no reward points.
        /// </summary>
        public string BonusPoints
        {
            get => bonusPoints;
            set
            {
                bonusPoints = value;
                OnPropertyChanged(nameof(BonusPoints));
            }
        }

        public string Discount
        {
            get => discount;
            set
            {
                discount = value;
                OnPropertyChanged(nameof(Discount));
            }
        }

        public PriceModel DiscountValue
        {
            get => discountValue;
            set
            {
                discountValue = value;
                OnPropertyChanged(nameof(DiscountValue));
            }
        }

        /// <summary>
        /// True only when the server's discount amount is negative.
        /// </summary>
        public bool DiscountVisible
        {
            get => discountVisible;
            set
            {
                discountVisible = value;
                OnPropertyChanged(nameof(DiscountVisible));
            }
        }

        /// <summary>
        /// Coupon entry text. ApplyCouponPressedAsync clears it on every path, including an empty
        /// code.
        /// </summary>
        public string CouponCode
        {
            get => couponCode;
            set
            {
                couponCode = value;
                OnPropertyChanged(nameof(CouponCode));
            }
        }

        public string ShippingMethod
        {
            get => shippingMethod;
            set
            {
                shippingMethod = value;
                OnPropertyChanged(nameof(ShippingMethod));
            }
        }

        public bool ShowShippingBit
        {
            get => showShippingBit;
            set
            {
                showShippingBit = value;
                OnPropertyChanged(nameof(ShowShippingBit));
            }
        }

        public JCarouselModel CarouselCartJCarouselModel
        {
            get => carouselCartJCarouselModel;
            set
            {
                carouselCartJCarouselModel = value;
                OnPropertyChanged(nameof(CarouselCartJCarouselModel));
            }
        }

        /// <summary>
        /// After gifts load, this follows whether the response has a non-empty next-tier progress
        /// text.
        /// </summary>
        public bool ShowNextStepGift
        {
            get => showNextStepGift;
            set
            {
                showNextStepGift = value;
                OnPropertyChanged(nameof(ShowNextStepGift));
            }
        }

        /// <summary>
        /// Each command wraps the handler of the same meaning below. The parameterised ones receive
        /// the tapped item, gift, attribute value, coupon or product from the view.
        /// </summary>
        public IAsyncCommand SideMenuCommand => new AsyncCommand(SideMenuPressedAsync);
        public IAsyncCommand RefreshCommand => new AsyncCommand(RefreshPulledAsync);
        public IAsyncCommand<GiftModel> GiftCommand => new AsyncCommand<GiftModel>(GiftPressedAsync);
        public IAsyncCommand<object> ProductCommand => new AsyncCommand<object>(ProductPressedAsync);
        public IAsyncCommand<ShoppingCartItemModel> IncreseQuantityCommand => new AsyncCommand<ShoppingCartItemModel>(IncreaseQuantityPressedAsync);
        public IAsyncCommand<ShoppingCartItemModel> DecreseQuantityCommand => new AsyncCommand<ShoppingCartItemModel>(DecreaseQuantityPressedAsync);
        public IAsyncCommand<ShoppingCartItemModel> RemoveProductCommand => new AsyncCommand<ShoppingCartItemModel>(RemoveProductPressedAsync);
        public IAsyncCommand<ProductAttributeValueModel> CheckoutAttributeCommand => new AsyncCommand<ProductAttributeValueModel>(CheckoutAttributePressedAsync);
        public IAsyncCommand ParcelInsuranceInfoCommand => new AsyncCommand(ParcelInsuranceInfoPressedAsync);
        public IAsyncCommand ParcelOpeningInfoCommand => new AsyncCommand(ParcelOpeningInfoPressedAsync);
        public IAsyncCommand DonateForMelradorInfoCommand => new AsyncCommand(DonateForMelradorInfoPressedAsync);
        public IAsyncCommand ApplyCouponCommand => new AsyncCommand(ApplyCouponPressedAsync);
        public IAsyncCommand<DiscountInfoModel> RemoveCouponCommand => new AsyncCommand<DiscountInfoModel>(RemoveCouponPressedAsync);
        public IAsyncCommand PlaceOrderCommand => new AsyncCommand(PlaceOrderPressedAsync);
        public IAsyncCommand<ProductSimpleModel> AddToCartCommand => new AsyncCommand<ProductSimpleModel>(AddToCartPressedAsync);

        /// <summary>
        /// The currency position is parsed with Convert.ToInt32. A missing stored value comes back
        /// as null, which converts to 0 and so selects the enum member with value 0.
        /// </summary>
        public override async Task InitializeAsync()
        {
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);
            CurrencyPosition = (CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

            // The two loads run concurrently. Each catches its own exceptions and shows a toast,
            // so WhenAll does not throw from them.
            await Task.WhenAll(new List<Task>
            {
                FetchAvailableGiftsAsync(),
                FetchShoppingCartItemsAsync()
            });

            // The carousel loads on the first initialization, or after login. Only on iOS does
            // this method set IsInitialized. Later iOS calls therefore skip the carousel, while
            // other platforms reload it on every call unless the flag is set elsewhere.
            if (!IsInitialized || IsRefreshingAfterLoggedIn)
            {
                if (ShoppingCartItems.Count > 0)
                {
                    // An empty cart gets no carousel request, and any previous carousel model is
                    // cleared.
                    var jCarousels = await FetchWidgetZoneJCarouselsAsync(PublicWidgetZones.CarouselCart);
                    CarouselCartJCarousels = new ObservableRangeCollection<JCarouselModel>(jCarousels);
                    CarouselCartJCarouselModel = CarouselCartJCarousels is { Count: > 0 } ? CarouselCartJCarousels[0] : null;
                }
                else
                {
                    CarouselCartJCarouselModel = null;
                }

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    IsInitialized = true;
                }
            }

            // The shimmer is hidden whatever the loads did; their failures only showed toasts.
            IsVisibleShimmer = false;
        }

        /// <summary>
        /// Opens the flyout menu only when the main navigation stack holds just its root page. On a
        /// pushed page the tap does nothing.
        /// </summary>
        private static Task SideMenuPressedAsync()
        {
            var nav = MainPagesContainerPage.MainNavigation;
            if (nav.NavigationStack is not { Count: 1 })
            {
                return Task.CompletedTask;
            }
            MainPagesContainerPage.FlyoutPage.IsPresented = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Does the same loading as InitializeAsync, but ignores IsInitialized and always reloads
        /// the carousel when there are items. IsRefreshing is cleared only in
        /// FetchWidgetZoneJCarouselsAsync's finally, which runs only when the cart has items.
        /// </summary>
        private async Task RefreshPulledAsync()
        {
            IsVisibleShimmer = true;
            await Task.WhenAll(new List<Task>
            {
                FetchAvailableGiftsAsync(),
                FetchShoppingCartItemsAsync()
            });
            if (ShoppingCartItems.Count > 0)
            {
                var jCarousels = await FetchWidgetZoneJCarouselsAsync(PublicWidgetZones.CarouselCart);
                CarouselCartJCarousels = new ObservableRangeCollection<JCarouselModel>(jCarousels);
                CarouselCartJCarouselModel = CarouselCartJCarousels is { Count: > 0 } ? CarouselCartJCarousels[0] : null;
            }
            else
            {
                CarouselCartJCarouselModel = null;
            }
            IsVisibleShimmer = false;
        }

        private async Task GiftPressedAsync(GiftModel gift)
        {
            // The item count is checked on the server before anything else, so even a null gift
            // shows the empty-cart toast when the cart is empty.
            var countCartItems = await shoppingCartService.GetShoppingCartItemsCountAsync();
            if (countCartItems is not { ShoppingCartItemsCount: > 0 })
            {
                ToastNotificationService.ShortAlert("Coșul dumneavoastră de cumpărături este gol");
                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                return;
            }

            if (gift == null)
            {
                return;
            }

            // The previous selection is found before the server call, so both flags can be flipped
            // once the server accepts. Tapping the already selected gift sends no request.
            var previousSelectedGift = Gifts.Gifts.FirstOrDefault(g => g.Selected);
            if ((previousSelectedGift?.Id ?? 0) == gift.Id)
            {
                return;
            }

            // Selection flags change locally only once the server has taken the selection.
            var (statusCode, _) = await giftsApiService.SelectGiftAsync(gift.Id);
            if (statusCode != HttpStatusCode.OK)
            {
                ToastNotificationService.ShortAlert("Cadoul nu a fost selectat");
                return;
            }

            if (previousSelectedGift != null)
            {
                previousSelectedGift.Selected = false;
            }

            // Looked up by Id in Gifts.Gifts, so the flag is set on the collection's own entry
            // whatever instance the command passed in.
            var selectedGift = Gifts.Gifts.FirstOrDefault(g => g.Id == gift.Id);

            if (selectedGift != null)
            {
                selectedGift.Selected = true;
            }

            ToastNotificationService.ShortAlert("Cadoul a fost selectat");
        }

        /// <summary>
        /// Accepts cart items and carousel products. A cart item opens its details only when
        /// VisibleIndividually, the flag that FetchShoppingCartItemsAsync also uses to mark gift
        /// products. Any other argument, null included, matches no case and does nothing.
        /// </summary>
        private static async Task ProductPressedAsync(object attachedObject)
        {
            switch (attachedObject)
            {
                case ShoppingCartItemModel shoppingCartItemModel:
                {
                    if (!shoppingCartItemModel.VisibleIndividually)
                    {
                        return;
                    }

                    await MainPagesContainerPage.PushAsync(new ProductDetailsPage(shoppingCartItemModel.ProductId));
                    break;
                }
                case ProductSimpleModel productSimpleModel:
                    await MainPagesContainerPage.PushAsync(new ProductDetailsPage(productSimpleModel.Id));
                    break;
            }
        }

        private async Task IncreaseQuantityPressedAsync(ShoppingCartItemModel shoppingCartItem)
        {
            if (shoppingCartItem == null)
            {
                return;
            }

            // With allowed quantities, the next quantity must be in the list, compared as text.
            // For allowed "1", "2", "5" and a current quantity of 2, "3" is missing, so a toast
            // shows and no request is sent.
            if (shoppingCartItem.AllowedQuantities is { Count: > 0 })
            {
                if (shoppingCartItem.AllowedQuantities.FirstOrDefault(allowedQuantity => allowedQuantity.Value == (shoppingCartItem.Quantity + 1).ToString()) == null)
                {
                    ToastNotificationService.ShortAlert("Cantitatea nu a fost modificată");
                    return;
                }
            }

            IsBusy = true;

            try
            {
                // The server's count, not the local list, decides emptiness. A zero or null count
                // shows the empty-cart toast and fires TriggerShoppingCartItemsModified without
                // posting.
                var countCartItems = await shoppingCartService.GetShoppingCartItemsCountAsync();
                if (countCartItems is not { ShoppingCartItemsCount: > 0 })
                {
                    ToastNotificationService.ShortAlert("Coșul dumneavoastră de cumpărături este gol");
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                    return;
                }
                // The form carries every item's quantity, with only the tapped one changed. For
                // items {7: 2, 9: 1}, increasing item 7 posts removefromcart = "", itemquantity7 =
                // "3", itemquantity9 = "1".
                var formValues = new Dictionary<string, string>
                {
                    { "removefromcart", string.Empty }
                };
                foreach (var shoppingCartItemModel in ShoppingCartItems)
                {
                    formValues.Add(string.Format("itemquantity{0}", shoppingCartItemModel.Id), string.Format("{0}", shoppingCartItemModel.Id == shoppingCartItem.Id ? shoppingCartItemModel.Quantity + 1 : shoppingCartItemModel.Quantity));
                }

                // Every attribute is posted. A required attribute with no value chosen has its
                // name shown; the update is still sent.
                if (ShoppingCartAttributes is { Count: > 0 })
                {
                    foreach (var shoppingCartAttribute in ShoppingCartAttributes)
                    {
                        // The value is the comma-joined Ids of the selected values, for example
                        // "11,12". An attribute with nothing selected posts an empty string.
                        formValues.Add(string.Format("checkout_attribute_{0}", shoppingCartAttribute.Id), string.Join(',', shoppingCartAttribute.Values.Where(v => v.CustomerEntersQty).Select(v => v.Id)));

                        if (!shoppingCartAttribute.IsRequired || shoppingCartAttribute.Values.Any(v => v.CustomerEntersQty))
                        {
                            continue;
                        }

                        ToastNotificationService.ShortAlert(shoppingCartAttribute.Name + " este obligatoriu.");
                    }
                }

                // Success needs both an OK status and a cart model. The page is then brought up to
                // date through TriggerShoppingCartItemsModified, not by changing ShoppingCartItems
                // here.
                var (statusCode, shoppingCartModel) = await shoppingCartApiService.UpdateCartAsync(formValues);

                if (statusCode != HttpStatusCode.OK || shoppingCartModel == null)
                {
                    ToastNotificationService.ShortAlert("Cantitatea nu a fost modificată");
                    IsBusy = false;
                    return;
                }

                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                ToastNotificationService.ShortAlert("Cantitatea a fost modificată");
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        private async Task DecreaseQuantityPressedAsync(ShoppingCartItemModel shoppingCartItem)
        {
            if (shoppingCartItem == null)
            {
                return;
            }

            // A quantity cannot be lowered below one here. Removing an item goes through
            // RemoveProductCommand.
            if (shoppingCartItem.Quantity <= 1)
            {
                return;
            }

            IsBusy = true;

            try
            {
                var countCartItems = await shoppingCartService.GetShoppingCartItemsCountAsync();
                if (countCartItems is not { ShoppingCartItemsCount: > 0 })
                {
                    ToastNotificationService.ShortAlert("Coșul dumneavoastră de cumpărături este gol");
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                    return;
                }
                var formValues = new Dictionary<string, string>
                {
                    { "removefromcart", string.Empty }
                };
                foreach (var shoppingCartItemModel in ShoppingCartItems)
                {
                    // The same form as for increasing, with the tapped item's quantity lowered by
                    // one: item 7 at 2 posts itemquantity7 = "1".
                    formValues.Add(string.Format("itemquantity{0}", shoppingCartItemModel.Id), string.Format("{0}", shoppingCartItemModel.Id == shoppingCartItem.Id ? shoppingCartItemModel.Quantity - 1 : shoppingCartItemModel.Quantity));
                }

                if (ShoppingCartAttributes is { Count: > 0 })
                {
                    foreach (var shoppingCartAttribute in ShoppingCartAttributes)
                    {
                        formValues.Add(string.Format("checkout_attribute_{0}", shoppingCartAttribute.Id), string.Join(',', shoppingCartAttribute.Values.Where(v => v.CustomerEntersQty).Select(v => v.Id)));

                        if (!shoppingCartAttribute.IsRequired || shoppingCartAttribute.Values.Any(v => v.CustomerEntersQty))
                        {
                            continue;
                        }

                        ToastNotificationService.ShortAlert(shoppingCartAttribute.Name + " este obligatoriu.");
                    }
                }

                // Only a null cart model counts as failure; the status code is discarded.
                var (_, shoppingCartModel) = await shoppingCartApiService.UpdateCartAsync(formValues);

                if (shoppingCartModel == null)
                {
                    ToastNotificationService.ShortAlert("Cantitatea nu a fost modificată");
                    IsBusy = false;
                    return;
                }

                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                ToastNotificationService.ShortAlert("Cantitatea a fost modificată");
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        private async Task RemoveProductPressedAsync(ShoppingCartItemModel shoppingCartItem)
        {
            if (shoppingCartItem == null)
            {
                return;
            }

            IsBusy = true;

            try
            {
                var countCartItems = await shoppingCartService.GetShoppingCartItemsCountAsync();
                if (countCartItems is not { ShoppingCartItemsCount: > 0 })
                {
                    ToastNotificationService.ShortAlert("Coșul dumneavoastră de cumpărături este gol");
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                    return;
                }
                // The removed item's Id goes in removefromcart, and its quantity is posted as 0.
                // Removing item 9 from {7: 2, 9: 1} posts removefromcart = "9", itemquantity7 =
                // "2", itemquantity9 = "0".
                var formValues = new Dictionary<string, string>
                {
                    { "removefromcart", string.Format("{0}", shoppingCartItem.Id) }
                };
                foreach (var shoppingCartItemModel in ShoppingCartItems)
                {
                    formValues.Add(string.Format("itemquantity{0}", shoppingCartItemModel.Id), string.Format("{0}", shoppingCartItemModel.Id == shoppingCartItem.Id ? 0 : shoppingCartItemModel.Quantity));
                }

                // Attribute values come from GetCheckoutAttributeValues. Its message, for a required
                // attribute with no value chosen, is only shown; the removal goes ahead.
                var (checkoutAttributeValuesDict, errorMessage) = GetCheckoutAttributeValues();
                foreach (var (key, value) in checkoutAttributeValuesDict)
                {
                    formValues.Add(key, value);
                }

                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    ToastNotificationService.ShortAlert(errorMessage);
                }

                var (_, shoppingCartModel) = await shoppingCartApiService.UpdateCartAsync(formValues);

                // A null model means the removal failed; the toast reports it and the local list
                // is left as it is.
                if (shoppingCartModel == null)
                {
                    ToastNotificationService.ShortAlert("Produsul nu a fost eliminat din coșul de cumpărături");
                    return;
                }

                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                ToastNotificationService.ShortAlert("Produsul a fost eliminat din coșul de cumpărături");
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Toggles the selection flag of one attribute value and reprices. Other values of the same
        /// attribute are not touched, so several can be selected at once. UpdatePriceAsync is
        /// called without its own recount, since the count was just checked.
        /// </summary>
        private async Task CheckoutAttributePressedAsync(ProductAttributeValueModel productAttributeValue)
        {
            var countCartItems = await shoppingCartService.GetShoppingCartItemsCountAsync();
            if (countCartItems is not { ShoppingCartItemsCount: > 0 })
            {
                ToastNotificationService.ShortAlert("Coșul dumneavoastră de cumpărături este gol");
                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                return;
            }

            if (productAttributeValue == null)
            {
                return;
            }

            // CustomerEntersQty serves as the "selected" flag for checkout attribute values. It is
            // seeded from IsPreSelected in FetchShoppingCartItemsAsync, and every form builder
            // reads it.
            productAttributeValue.CustomerEntersQty = !productAttributeValue.CustomerEntersQty;
            await UpdatePriceAsync();
        }

        /// <summary>
        /// The two parcel info handlers only open popups with fixed text and make no cart request.
        /// </summary>
        private static async Task ParcelInsuranceInfoPressedAsync()
        {
            await MainPagesContainerPage.PushPopupAsync(
                new InfoPopupPage(
                    "În cazul deteriorării sau al pierderii coletului, nu așteptați rezolvarea situației în termenul legal. Este suficient să raportați și să documentați pierderea sau deteriorarea coletului, iar noi vă trimitem ramburs un nou colet identic."
                )
            );
        }

        private static async Task ParcelOpeningInfoPressedAsync()
        {
            await MainPagesContainerPage.PushPopupAsync(
                new InfoPopupPage(
                    "Acest serviciu vă permite deschiderea coletului în momentul livrării, verificarea conținutului și a integrității fizice a produselor."
                )
            );
        }

        private static async Task DonateForMelradorInfoPressedAsync()
        {
            // SecureStorage returns null for a key that is missing, so a guest opens the topic
            // page with a null token.
            var token = await SecureStorage.GetAsync(Defaults.TokenKey);

            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.UnitedForMelradorTopicId, token));
        }

        private async Task AddToCartPressedAsync(ProductSimpleModel product)
        {
            if (product == null)
            {
                return;
            }

            IsBusy = true;

            try
            {
                var productDetails = await productService.GetProductDetailsAsync(product.Id);

                // A product with attributes opens the attribute popup so the choices can be made,
                // and the method returns without adding anything.
                if (productDetails.ProductAttributes is { Count: > 0 })
                {
                    await MainPagesContainerPage.PushPopupAsync(new ProductAttributesPopupPage(productDetails, productDetails.ProductAttributes, ShoppingCartType.ShoppingCart), true);
                    return;
                }

                // The quantity comes from the fetched details' EnteredQuantity, not from the
                // carousel item.
                await shoppingCartService.AddProductToCartAsync(product.Id, ShoppingCartType.ShoppingCart, productDetails.AddToCart.EnteredQuantity, productDetails);

                ToastNotificationService.ShortAlert("Produsul a fost adăugat în coșul de cumpărături");

                // The confirmation popup shows the carousel item's name and price text together
                // with the numeric price from the fetched details.
                await MainPagesContainerPage.PushPopupAsync(
                    new ProductAddedToCartPopupPage(
                        new ProductSimpleModel
                        {
                            Id = product.Id,
                            Name = product.Name,
                            ProductPrice = product.ProductPrice,
                            ProductPriceValue = productDetails.ProductPrice.PriceValue
                        },
                        ShoppingCartType.ShoppingCart
                    )
                );
            }
            catch (CustomException customException)
            {
                // A CustomException's own message is shown as a long toast; any other failure
                // shows the generic message. IsBusy is cleared in finally on every path.
                ToastNotificationService.LongAlert(customException.Message);
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task ApplyCouponPressedAsync()
        {
            IsBusy = true;
            try
            {
                // This return is inside the try, so the finally still clears CouponCode and IsBusy
                // for an empty or whitespace code.
                if (string.IsNullOrWhiteSpace(CouponCode))
                {
                    return;
                }

                var countCartItems = await shoppingCartService.GetShoppingCartItemsCountAsync();
                if (countCartItems is not { ShoppingCartItemsCount: > 0 })
                {
                    ToastNotificationService.ShortAlert("Coșul dumneavoastră de cumpărături este gol");
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                    return;
                }
                // The current attribute selections are sent along with the code. A missing
                // required attribute only produces a toast; the coupon is still sent.
                var (checkoutAttributeValues, errorMessage) = GetCheckoutAttributeValues();
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    ToastNotificationService.ShortAlert(errorMessage);
                }

                var (_, shoppingCartModel) = await shoppingCartApiService.ApplyDiscountCouponAsync(CouponCode, checkoutAttributeValues);

                // A returned cart whose DiscountBox reports the coupon as not applied counts as a
                // failure, the same as no response.
                if (shoppingCartModel == null || !shoppingCartModel.DiscountBox.IsApplied)
                {
                    ToastNotificationService.ShortAlert("Cuponul nu a fost aplicat");
                    return;
                }

                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                ToastNotificationService.ShortAlert("Cuponul a fost aplicat");
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                CouponCode = string.Empty;
                IsBusy = false;
            }
        }

        private async Task RemoveCouponPressedAsync(DiscountInfoModel discountInfo)
        {
            if (discountInfo == null)
            {
                return;
            }

            IsBusy = true;

            try
            {
                var countCartItems = await shoppingCartService.GetShoppingCartItemsCountAsync();
                if (countCartItems is not { ShoppingCartItemsCount: > 0 })
                {
                    ToastNotificationService.ShortAlert("Coșul dumneavoastră de cumpărături este gol");
                    MainPagesContainerPage.TriggerShoppingCartItemsModified();
                    return;
                }
                // The discount Id goes in the key with an empty value: discount 4 posts
                // "removediscount-4" = "".
                var formValues = new Dictionary<string, string>
                {
                    { string.Format("removediscount-{0}", discountInfo.Id), string.Empty }
                };

                var (_, shoppingCartModel) = await shoppingCartApiService.RemoveDiscountCoupon(formValues);

                if (shoppingCartModel == null)
                {
                    ToastNotificationService.ShortAlert("Cuponul nu a fost eliminat");
                    return;
                }

                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                ToastNotificationService.ShortAlert("Cuponul a fost eliminat");
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task PlaceOrderPressedAsync()
        {
            var countCartItems = await shoppingCartService.GetShoppingCartItemsCountAsync();
            if (countCartItems is not { ShoppingCartItemsCount: > 0 })
            {
                ToastNotificationService.ShortAlert("Coșul dumneavoastră de cumpărături este gol");
                // Here an empty cart reloads this page directly through RefreshPulledAsync; the
                // other handlers call TriggerShoppingCartItemsModified instead.
                await RefreshPulledAsync();
                return;
            }

            // Any item with at least one warning blocks checkout. The warnings come from the last
            // cart load, not a fresh one.
            if (ShoppingCartItems.Any(i => i.Warnings.Any()))
            {
                ToastNotificationService.LongAlert("Unele produse din coș nu pot fi comandate");
                return;
            }

            // The three stored credentials are read concurrently and awaited as one tuple.
            var emailTask = Task.Run(() => SecureStorage.GetAsync(Defaults.EmailKey));
            var secretTask = Task.Run(() => SecureStorage.GetAsync(Defaults.SecretKey));
            var externalAccessTokenTask = Task.Run(() => SecureStorage.GetAsync(Defaults.ExternalAccessTokenKey));
            var (email, secret, externalToken) = await (emailTask, secretTask, externalAccessTokenTask);

            // Checkout needs the stored email and at least one of the stored secret or external token.
            // Without them, the login page opens.
            if (!string.IsNullOrWhiteSpace(email) && (!string.IsNullOrWhiteSpace(secret) || !string.IsNullOrWhiteSpace(externalToken)))
            {
                await MainPagesContainerPage.PushAsync(new CheckoutPage());
                return;
            }

            // The login page is pushed first, and the toast explaining why follows.
            await MainPagesContainerPage.PushAsync(new LoginPage());
            ToastNotificationService.ShortAlert("Pentru a lansa o comandă trebuie să fiți autentificat");
        }

        /// <summary>
        /// Updates the navigation bar's cart and wishlist counts, then loads the cart: its items,
        /// checkout attributes and applied coupons, and reprices it.
        /// </summary>
        public async Task FetchShoppingCartItemsAsync()
        {
            try
            {
                // The navigation bar's BindingContext must be a NavigationBarViewModel; any other
                // type makes the cast throw, and the catch below shows the generic toast before
                // any cart data loads.
                var navigationBarViewModel = (NavigationBarViewModel)MainPagesContainerPage.ContainerPage.NavigationBar.BindingContext;
                var counts = await shoppingCartService.GetShoppingCartItemsCountAsync();
                // Count text for the badges: 120 gives "99+", 5 gives "5", and 0 gives an empty
                // string.
                navigationBarViewModel.ShoppingCartItemsCount = counts.ShoppingCartItemsCount > 99 ? "99+" : counts.ShoppingCartItemsCount > 0 ? counts.ShoppingCartItemsCount.ToString() : string.Empty;
                navigationBarViewModel.WishlistItemsCount = counts.WishlistItemsCount > 99 ? "99+" : counts.WishlistItemsCount > 0 ? counts.WishlistItemsCount.ToString() : string.Empty;
                var (_, shoppingCart) = await shoppingCartApiService.GetShoppingCartAsync(ProductImageSize);
                // A null cart returns here. The previous items, attributes and totals stay, and
                // UpdatePriceAsync is not called.
                if (shoppingCart == null)
                {
                    return;
                }

                var items = App.Mapper.Map<List<ShoppingCartItemModel>>(shoppingCart.Items);
                foreach (var item in items)
                {
                    // AttributeInfo is split on "<br />" into display lines. "Color: Red<br
                    // />Size: M" gives two lines and a height of 16 × 2 = 32. A null AttributeInfo
                    // gives no lines.
                    item.Attributes = new ObservableRangeCollection<SelectListItem>((item.AttributeInfo ?? string.Empty).Split(new[] { "<br />" }, StringSplitOptions.RemoveEmptyEntries).Select(a => new SelectListItem { Text = a }));
                    item.HasAttributes = item.Attributes.Count > 0;
                    item.AttributesCollectionHeight = 16 * item.Attributes.Count;
                    item.WarningList = new ObservableRangeCollection<SelectListItem>(item.Warnings.Select(w => new SelectListItem { Text = w }));
                    item.HasWarnings = item.WarningList.Count > 0;
                    item.WarningsCollectionHeight = 16 * item.WarningList.Count;
                    item.HasDiscount = !string.IsNullOrWhiteSpace(item.Discount);
                    // An item counts as a gift product when its subtotal text is zero lei in
                    // either decimal style and it is not visible individually.
                    item.IsGiftProduct = item.SubTotal is "0.00 lei" or "0,00 lei" && !item.VisibleIndividually;
                    // A zero or missing old price becomes null, so only a real former price is
                    // shown.
                    item.OldPriceValue = item.OldPriceValue?.DecimalValue > 0 ? item.OldPriceValue : null;
                }

                ShoppingCartItems = new ObservableRangeCollection<ShoppingCartItemModel>(items);
                // CustomerEntersQty starts from the server's IsPreSelected. The donate flag
                // compares the attribute's Id with a Defaults constant, while the parcel flags
                // compare each value's Id.
                ShoppingCartAttributes = new ObservableRangeCollection<ProductDetailsAttributeModel>(shoppingCart.CheckoutAttributes.Select(a => new ProductDetailsAttributeModel
                {
                    Id = a.Id,
                    Name = a.Name,
                    IsRequired = a.IsRequired,
                    IsDonateForMelrador = a.Id == Defaults.DonateForMelradorAttributeId,
                    ValuesCollectionHeight = a.Values.Count * 40,
                    Values = new ObservableRangeCollection<ProductAttributeValueModel>(a.Values.Select(v => new ProductAttributeValueModel
                    {
                        Id = v.Id,
                        Name = v.Name,
                        PriceAdjustment = v.PriceAdjustment,
                        CustomerEntersQty = v.IsPreSelected,
                        IsParcelInsurance = v.Id == Defaults.ParcelInsuranceAttributeId,
                        IsParcelOpening = v.Id == Defaults.ParcelOpeningAttributeId
                    }))
                }));
                DiscountInfoList = new ObservableRangeCollection<DiscountInfoModel>(App.Mapper.Map<List<DiscountInfoModel>>(shoppingCart.DiscountBox?.AppliedDiscountsWithCodes));
                ShoppingCartAttributesCollectionHeight = ShoppingCartAttributes.Sum(a => 32 + a.ValuesCollectionHeight);
                AppliedCouponCodesCollectionHeight = 32 * DiscountInfoList.Count;
                // The free-shipping threshold comes with the cart; without one the box stays hidden.
                FreeTransportXValue = shoppingCart.CustomProperties.TryGetValue("FreeShippingOver", out var freeShippingOver) ? ((System.Text.Json.JsonElement)freeShippingOver).GetDecimal() : decimal.Zero;

                // Must run after ShoppingCartAttributes and FreeTransportXValue are set, because
                // UpdatePriceAsync builds its form from the former and gates the free-shipping
                // values on the latter.
                await UpdatePriceAsync();
            }
            catch (Exception e)
            {
                if (e is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        public async Task FetchAvailableGiftsAsync()
        {
            try
            {
                var (statusCode, response) = await giftsApiService.GetGiftsAsync(JCarouselImageSize);
                // A non-OK status or an empty gift list hides the gifts. Otherwise the carousel
                // height is the image height + 190, which replaces the + 120 used in the
                // constructor.
                if (statusCode != HttpStatusCode.OK || response.Gifts.Count == 0)
                {
                    GiftsCarouselHeight = 0;
                    GiftsAreVisible = false;
                    ShowNextStepGift = false;
                }
                else
                {
                    GiftsCarouselHeight = JCarouselImageHeight + 190D;
                    GiftsAreVisible = true;
                }

                // This decides ShowNextStepGift's final value from whether the response has a
                // next-tier progress text.
                ShowNextStepGift = !string.IsNullOrEmpty(response?.NextGiftShoppingCartSubtotalProgress);

                Gifts = App.Mapper.Map<GiftsModel>(response);

                // The bar measures progress from the previous tier to the next. For tiers [100,
                // 200, 300], next 200 and subtotal 150: index 1, minimum 100, width = (screen -
                // 74) × 50 / 100, which is half. When the next tier is first in the list, or
                // missing from it, the minimum is 0.
                var index = Gifts.ShoppingCartSubtotalValues.IndexOf(Gifts.NextGiftShoppingCartSubtotalValue ?? 0);
                var minSubtotalValue = index > 0 ? Gifts.ShoppingCartSubtotalValues[index - 1] : decimal.Zero;

                if (Gifts.NextGiftShoppingCartSubtotalValue != null)
                {
                    GiftSubtotalFrameWidth = (Device.Info.ScaledScreenSize.Width - 74D) * (double)(Gifts.SubTotalValue - minSubtotalValue) / (double)(Gifts.NextGiftShoppingCartSubtotalValue - minSubtotalValue);
                }
            }
            catch (Exception e)
            {
                if (e is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        public async Task<List<JCarouselModel>> FetchWidgetZoneJCarouselsAsync(string widgetZone)
        {
            try
            {
                // Asks for a single widget zone and takes the Items of the first zone returned. No
                // zone, or null Items, gives an empty list.
                var jCarouselsModels = await sevenSpikesService.GetJCarouselsByWidgetZonesAsync(new List<string> { widgetZone }, 0, JCarouselImageSize);
                return new List<JCarouselModel>(jCarouselsModels.FirstOrDefault()?.Items ?? new List<JCarouselModel>());
            }
            catch (Exception e)
            {
                if (e is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                }
                else
                {
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                }
            }
            finally
            {
                // Clears the pull-to-refresh indicator whether the load succeeded or failed. After
                // a failure the method returns an empty list.
                IsRefreshing = false;
            }

            return new List<JCarouselModel>();
        }

        /// <summary>
        /// Builds the checkout_attribute_{id} form entries, one for every attribute. The message
        /// names a required attribute with no value chosen. With no attributes, both the
        /// dictionary and the message are empty.
        /// </summary>
        private (Dictionary<string, string> attributeValues, string errorMessage) GetCheckoutAttributeValues()
        {
            var checkoutAttributeValuesDict = new Dictionary<string, string>();

            if (ShoppingCartAttributes is not { Count: > 0 })
            {
                return (checkoutAttributeValuesDict, string.Empty);
            }

            var errorMessage = string.Empty;
            foreach (var shoppingCartAttribute in ShoppingCartAttributes)
            {
                // Same format as the other form builders: attribute 5 with values 11 and 12
                // selected gives "checkout_attribute_5" = "11,12".
                checkoutAttributeValuesDict.Add(string.Format("checkout_attribute_{0}", shoppingCartAttribute.Id), string.Join(',', shoppingCartAttribute.Values.Where(shoppingCartAttributeValue => shoppingCartAttributeValue.CustomerEntersQty).Select(shoppingCartAttributeValue => shoppingCartAttributeValue.Id)));

                if (!shoppingCartAttribute.IsRequired || shoppingCartAttribute.Values.Any(shoppingCartAttributeValue => shoppingCartAttributeValue.CustomerEntersQty))
                {
                    continue;
                }

                // The message is overwritten on each match, so when several required attributes
                // have nothing selected it names only the last one.
                errorMessage = shoppingCartAttribute.Name + " este obligatoriu.";
            }

            return (checkoutAttributeValuesDict, errorMessage);
        }

        /// <summary>
        /// Posts the current attribute selections to CheckoutAttributeChangeAsync and sets every
        /// total from the response. The server item count is rechecked only when
        /// checkShoppingCartItemsCount is true.
        /// </summary>
        public async Task UpdatePriceAsync(bool checkShoppingCartItemsCount = false)
        {
            try
            {
                if (checkShoppingCartItemsCount)
                {
                    var countCartItems = await shoppingCartService.GetShoppingCartItemsCountAsync();
                    if (countCartItems is not { ShoppingCartItemsCount: > 0 })
                    {
                        ToastNotificationService.ShortAlert("Coșul dumneavoastră de cumpărături este gol");
                        MainPagesContainerPage.TriggerShoppingCartItemsModified();
                        return;
                    }
                }

                // With no attributes, an empty form is still posted, so totals are fetched either
                // way.
                var checkoutAttributeFormValues = new Dictionary<string, string>();

                if (ShoppingCartAttributes is { Count: > 0 })
                {
                    foreach (var shoppingCartAttribute in ShoppingCartAttributes)
                    {
                        checkoutAttributeFormValues.Add(string.Format("checkout_attribute_{0}", shoppingCartAttribute.Id), string.Join(',', shoppingCartAttribute.Values.Where(shoppingCartAttributeValue => shoppingCartAttributeValue.CustomerEntersQty).Select(shoppingCartAttributeValue => shoppingCartAttributeValue.Id)));
                    }
                }

                var (statusCode, response) = await shoppingCartApiService.CheckoutAttributeChangeAsync(checkoutAttributeFormValues);
                if (statusCode == HttpStatusCode.OK && response != null)
                {
                    SubTotalPrice = response.OrderTotalsModel.SubTotal;
                    // Split-part price: 123.456 rounds to 123.46, giving IntegerPart "123" and
                    // DecimalPart "46". A subtotal of zero or less gives null. The shipping and
                    // total models below follow the same pattern.
                    SubTotalPriceValue = response.OrderTotalsModel.SubtotalValue > decimal.Zero
                        ? new PriceModel
                        {
                            DecimalValue = response.OrderTotalsModel.SubtotalValue,
                            IntegerPart = string.Format("{0:0}", Math.Truncate(Math.Round(response.OrderTotalsModel.SubtotalValue, 2))),
                            DecimalPart = string.Format("{0:00}", Math.Round((Math.Round(response.OrderTotalsModel.SubtotalValue, 2) - Math.Truncate(Math.Round(response.OrderTotalsModel.SubtotalValue, 2))) * 100))
                        }
                        : null;
                    DispatchPrice = response.OrderTotalsModel.Shipping is "0.00 lei" or "0,00 lei" ? "Gratuit" : response.OrderTotalsModel.Shipping;
                    DispatchPriceValue = response.OrderTotalsModel.ShippingValue > decimal.Zero
                        ? new PriceModel
                        {
                            DecimalValue = response.OrderTotalsModel.ShippingValue,
                            IntegerPart = string.Format("{0:0}", Math.Truncate(Math.Round(response.OrderTotalsModel.ShippingValue, 2))),
                            DecimalPart = string.Format("{0:00}", Math.Round((Math.Round(response.OrderTotalsModel.ShippingValue, 2) - Math.Truncate(Math.Round(response.OrderTotalsModel.ShippingValue, 2))) * 100))
                        }
                        : null;
                    Discount = response.Discount;
                    // The discount is kept only when negative, and its decimal part is made
                    // positive: -12.50 gives IntegerPart "-12" and DecimalPart "50".
                    DiscountValue = response.DiscountValue < decimal.Zero
                        ? new PriceModel
                        {
                            DecimalValue = response.DiscountValue,
                            IntegerPart = string.Format("{0:0}", Math.Truncate(Math.Round(response.DiscountValue, 2))),
                            DecimalPart = string.Format("{0:00}", Math.Abs(Math.Round((Math.Round(response.DiscountValue, 2) - Math.Truncate(Math.Round(response.DiscountValue, 2))) * 100)))
                        }
                        : null;
                    DiscountVisible = response.DiscountValue < decimal.Zero;

                    BonusPoints = response.OrderTotalsModel.WillEarnRewardPoints > 0 ? string.Format("{0} puncte", response.OrderTotalsModel.WillEarnRewardPoints) : null;

                    TotalPrice = response.OrderTotalsModel.OrderTotal;
                    TotalPriceValue = response.OrderTotalsModel.OrderTotalValue > decimal.Zero
                        ? new PriceModel
                        {
                            DecimalValue = response.OrderTotalsModel.OrderTotalValue,
                            IntegerPart = string.Format("{0:0}", Math.Truncate(Math.Round(response.OrderTotalsModel.OrderTotalValue, 2))),
                            DecimalPart = string.Format("{0:00}", Math.Round((Math.Round(response.OrderTotalsModel.OrderTotalValue, 2) - Math.Truncate(Math.Round(response.OrderTotalsModel.OrderTotalValue, 2))) * 100))
                        }
                        : null;

                    // The top bar is shown only when the total text exists and is not zero lei in
                    // either decimal style.
                    ShowTopBar = !string.IsNullOrWhiteSpace(TotalPrice) && TotalPrice != "0.00 lei" && TotalPrice != "0,00 lei";

                    // The free-shipping and contest values are updated only when both the
                    // threshold and the subtotal are positive (a subtotal of zero leaves no price
                    // model). Otherwise the box is hidden and the rest keep what they held before.
                    if (FreeTransportXValue <= decimal.Zero || SubTotalPriceValue == null)
                    {
                        IsVisibleFreeTransportBox = false;
                        return;
                    }

                    // For threshold 200 and subtotal 150, the box shows and the remaining value is
                    // 50.
                    IsVisibleFreeTransportBox = FreeTransportXValue > SubTotalPriceValue.DecimalValue;

                    FreeTransportRemainValue = FreeTransportXValue - SubTotalPriceValue.DecimalValue;

                    ContestSignUpRemainValue = App.ContestSignUpValue - SubTotalPriceValue.DecimalValue;

                    // The usable width is the screen width - 74, capped at 558 once the screen
                    // width - 32 reaches 600. On a 390-wide screen, subtotal 100 and threshold 200
                    // give 316 × 100 / 200 = 158. On an 800-wide screen the same ratio gives 279.
                    // The contest bar uses the same width with App.ContestSignUpValue.
                    SubtotalProgressFrameWidth = (Device.Info.ScaledScreenSize.Width - 32D < 600D ? Device.Info.ScaledScreenSize.Width - 74D : 558D) * (double)SubTotalPriceValue.DecimalValue / (double)FreeTransportXValue;

                    ContestSubtotalProgressFrameWidth = (Device.Info.ScaledScreenSize.Width - 32D < 600D ? Device.Info.ScaledScreenSize.Width - 74D : 558D) * (double)SubTotalPriceValue.DecimalValue / (double)App.ContestSignUpValue;

                    // Below the contest value the offset grows with the subtotal over a span of
                    // the screen width - 148, or 484 on wide screens. At or past the contest value
                    // it stays at the full span: 242 on a 390-wide screen.
                    EupTranslationX = App.ContestSignUpValue > SubTotalPriceValue.DecimalValue
                        ? (Device.Info.ScaledScreenSize.Width - 32D < 600D ? Device.Info.ScaledScreenSize.Width - 148D : 484D) * (double)SubTotalPriceValue.DecimalValue / (double)App.ContestSignUpValue
                        : Device.Info.ScaledScreenSize.Width - 32D < 600D ? Device.Info.ScaledScreenSize.Width - 148D : 484D;

                    return;
                }

                // A non-OK status or null response falls back to zero-lei texts and null price
                // models. DiscountVisible, ShowTopBar and the free-shipping and contest values
                // keep what they held before.
                DispatchPrice = TotalPrice = "0 lei";
                Discount = SubTotalPrice = "0 lei";
                BonusPoints = "0 puncte";
                TotalPriceValue = null;
                DiscountValue = DispatchPriceValue = SubTotalPriceValue = null;
            }
            catch
            {
            }
        }
    }
}
