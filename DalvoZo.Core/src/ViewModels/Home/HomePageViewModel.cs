/*
 * Drives the shop's home screen. The constructor works out layout sizes from the device screen,
 * and InitializeAsync reads the stored currency settings and then runs the category, slider,
 * carousel and sale-of-the-day fetches at the same time. Each fetch writes only its own bindable
 * properties and catches its own failures as a toast, so a failed fetch leaves its section empty
 * without stopping the others. The image sizes set in the constructor are passed to the fetches,
 * and the full category list kept by FetchCategoriesAsync is read later by the on-sale command.
 * The commands turn taps into navigation through MainPagesContainerPage, into cart and newsletter
 * service calls, or into opening external apps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.Services.Categories;
using DalvoZo.Core.Services.Newsletter;
using DalvoZo.Core.Services.Products;
using DalvoZo.Core.Services.ShoppingCart;
using DalvoZo.Core.Services.SevenSpikes;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using DalvoZo.Core.Views.SideMenu;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalvoZo.Core.ApiClient;
using TestimonialModel = DalvoZo.Core.Models.SevenSpikes.TestimonialModel;
using Action = DalvoZo.Core.Domain.Action;

namespace DalvoZo.Core.ViewModels.Home
{
    /// <summary>
    /// Uses the IsBusy, IsVisibleShimmer and IsInvalidEmail members of BaseViewModel; the
    /// constructor passes true to the base constructor, which this class does not read back.
    /// </summary>
    public sealed class HomePageViewModel : BaseViewModel
    {
        /// <summary>
        /// Injected services: categories feed FetchCategoriesAsync, newsletter feeds the subscribe
        /// command, products and shopping cart feed AddToCartPressedAsync, and the SevenSpikes
        /// service feeds the slider, carousel and sale-of-the-day fetches.
        /// </summary>
        private readonly ICategoryService categoryService;
        private readonly INewsletterService newsletterService;
        private readonly IProductService productService;
        private readonly ISevenSpikesService sevenSpikesService;
        private readonly IShoppingCartService shoppingCartService;
        /// <summary>
        /// Backing fields for the notifying properties below; every setter raises PropertyChanged
        /// even when the new value equals the old one.
        /// </summary>
        private bool isIpad;
        private double jCarouselFrameWidth;
        private double jCarouselImageHeight;
        private double jCarouselCollectionHeight;
        private double saleOfTheDayFrameWidth;
        private double saleOfTheDayImageWidth;
        private double manufacturerFrameWidth;
        private double manufacturersCollectionHeight;
        private double categoriesCollectionHeight;
        private double categoryImageWidth;
        private ObservableRangeCollection<CategoryModel> categories;
        private ObservableRangeCollection<AnywhereSliderModel> homepageTopAnywhereSliders;
        private AnywhereSliderModel bannerHomepage1AnywhereSlider;
        private AnywhereSliderModel bannerHomepage2AnywhereSlider;
        private AnywhereSliderModel bannerHomepage3AnywhereSlider;
        private AnywhereSliderModel homepage1AnywhereSlider;
        private AnywhereSliderModel homepage2AnywhereSlider;
        private ObservableRangeCollection<TestimonialModel> testimonialsImageAnywhereSliders;
        private JCarouselModel homePageBeforeCategoriesJCarouselModel;
        private JCarouselModel homePageBeforeNewsJCarouselModel;
        private JCarouselModel homePageBeforeProductsJCarouselModel;
        private ObservableRangeCollection<JCarouselModel> homepageBeforeCategoriesJCarousels;
        private ObservableRangeCollection<JCarouselModel> homepageBeforeNewsJCarousels;
        private ObservableRangeCollection<JCarouselModel> homepageBeforeProductsJCarousels;
        private ObservableRangeCollection<ManufacturerModel> homepageBeforePollJCarouselManufacturers;
        private ObservableRangeCollection<ProductOverviewModel> saleOfTheDayProducts;
        /// <summary>
        /// Backs EmailNewsletterSubscribe, whose name differs from this field's.
        /// </summary>
        private string emailToNewsletterSubscribe;
        private CurrencyPosition currencyPosition;
        private string currency;

        /// <summary>
        /// Sizes are set once here from the screen size in device-independent units; later
        /// orientation or size changes do not recompute them.
        /// </summary>
        public HomePageViewModel(ICategoryService categoryService, INewsletterService newsletterService, IProductService productService,
            ISevenSpikesService sevenSpikesService, IShoppingCartService shoppingCartService) : base(true)
        {
            this.categoryService = categoryService;
            this.newsletterService = newsletterService;
            this.productService = productService;
            this.sevenSpikesService = sevenSpikesService;
            this.shoppingCartService = shoppingCartService;

            // Tablets fit five images across and phones three, after fixed margins are taken off;
            // for example a 375-wide phone gives (375 - 80) / 3 ≈ 98.33.
            CategoryImageWidth = Device.Idiom == TargetIdiom.Tablet
                ? (Device.Info.ScaledScreenSize.Width - 100) / 5
                : (Device.Info.ScaledScreenSize.Width - 80) / 3;

            // Allows two rows of images plus 141 units of fixed content; two rows match
            // FetchCategoriesAsync taking 6 categories on phones (3 per row) and 10 on tablets (5
            // per row). With 98.33 this is 98.33 * 2 + 141 ≈ 337.67.
            CategoriesCollectionHeight = CategoryImageWidth * 2 + 141;

            // Divides by 3.5 on tablets and 2.5 on phones, so a fractional number of frames fits
            // across; a 375-wide phone gives (375 - 78) / 2.5 = 118.8.
            JCarouselFrameWidth = Device.Idiom == TargetIdiom.Tablet
                ? (Device.Info.ScaledScreenSize.Width - 104) / 3.5
                : (Device.Info.ScaledScreenSize.Width - 78) / 2.5;

            // The image is 20 units taller than the frame is wide, so 118.8 gives 138.8.
            JCarouselImageHeight = JCarouselFrameWidth + 20;

            // Adds 189 units below the image for the rest of the card, so 138.8 gives 327.8.
            JCarouselCollectionHeight = JCarouselImageHeight + 189;

            // Takes the screen width less a 64-unit margin, capped at 400: a 375-wide screen gives
            // 311, and a 1024-wide screen gives 400.
            SaleOfTheDayImageWidth = ((Device.Info.ScaledScreenSize.Width - 64) > 400)
                ? 400
                : Device.Info.ScaledScreenSize.Width - 64;

            // Adds 218 units to the image width for the offer's side content, so 311 gives 529.
            SaleOfTheDayFrameWidth = SaleOfTheDayImageWidth + 218;

            // Same fractional-count scheme as the carousel frames but with smaller margins; a
            // 375-wide phone gives (375 - 58) / 2.5 = 126.8.
            ManufacturerFrameWidth = Device.Idiom == TargetIdiom.Tablet
                ? (Device.Info.ScaledScreenSize.Width - 76) / 3.5
                : (Device.Info.ScaledScreenSize.Width - 58) / 2.5;

            // Only 12 units are added, so the manufacturer row is nearly square to its frame:
            // 126.8 gives 138.8.
            ManufacturersCollectionHeight = ManufacturerFrameWidth + 12;

            // Converts the unit width to physical pixels for the image size requested from the
            // server; at a scaling factor of 3, 98.33 becomes 295. Convert.ToInt32 rounds to the
            // nearest integer.
            CategoryImageSize = Convert.ToInt32(CategoryImageWidth * Device.Info.ScalingFactor);

            // Adds 28 units on tablets and 20 on phones before scaling; (118.8 + 20) * 3 = 416.4
            // rounds to 416 pixels.
            JCarouselImageSize = Convert.ToInt32((JCarouselFrameWidth + (Device.Idiom == TargetIdiom.Tablet ? 28 : 20)) *
                                                 Device.Info.ScalingFactor);

            // Uses Xamarin.Essentials DeviceInfo instead of Device.Idiom, so it is true only on
            // iOS tablets and false on Android tablets.
            if (DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                IsIpad = true;
            }
        }

        /// <summary>
        /// Set from SecureStorage in InitializeAsync; stays null when no currency has been stored.
        /// </summary>
        public string Currency
        {
            get => currency;
            set
            {
                currency = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Parsed from a stored numeric string in InitializeAsync; a missing key gives the enum
        /// member with value 0.
        /// </summary>
        public CurrencyPosition CurrencyPosition
        {
            get => currencyPosition;
            set
            {
                currencyPosition = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Pixel size from the constructor, passed to the category service when fetching category
        /// images.
        /// </summary>
        private int CategoryImageSize { get; }

        /// <summary>
        /// Pixel size from the constructor, passed as imageSize to the carousel request.
        /// </summary>
        private int JCarouselImageSize { get; }

        /// <summary>
        /// Complete category list from the last successful fetch, kept so
        /// OnSaleCategoryPressedAsync can look up a category that may not be among those shown;
        /// null until that fetch succeeds.
        /// </summary>
        private IList<CategoryModel> AllCategories { get; set; }

        public bool IsIpad
        {
            get => isIpad;
            set
            {
                isIpad = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Keep every slide of the banner zones, although only the first slide of each is exposed
        /// through the matching public property.
        /// </summary>
        private IList<AnywhereSliderModel> BannerHomepage1AnywhereSliders { get; set; }

        private IList<AnywhereSliderModel> BannerHomepage2AnywhereSliders { get; set; }

        private IList<AnywhereSliderModel> BannerHomepage3AnywhereSliders { get; set; }

        public double CategoriesCollectionHeight
        {
            get => categoriesCollectionHeight;
            set
            {
                categoriesCollectionHeight = value;
                OnPropertyChanged();
            }
        }

        public double CategoryImageWidth
        {
            get => categoryImageWidth;
            set
            {
                categoryImageWidth = value;
                OnPropertyChanged();
            }
        }

        public double ManufacturersCollectionHeight
        {
            get => manufacturersCollectionHeight;
            private set
            {
                manufacturersCollectionHeight = value;
                OnPropertyChanged();
            }
        }

        public double SaleOfTheDayFrameWidth
        {
            get => saleOfTheDayFrameWidth;
            private set
            {
                saleOfTheDayFrameWidth = value;
                OnPropertyChanged();
            }
        }

        public double SaleOfTheDayImageWidth
        {
            get => saleOfTheDayImageWidth;
            private set
            {
                saleOfTheDayImageWidth = value;
                OnPropertyChanged();
            }
        }

        private IList<AnywhereSliderModel> Homepage1AnywhereSliders { get; set; }

        private IList<AnywhereSliderModel> Homepage2AnywhereSliders { get; set; }

        public double ManufacturerFrameWidth
        {
            get => manufacturerFrameWidth;
            private set
            {
                manufacturerFrameWidth = value;
                OnPropertyChanged();
            }
        }

        public double JCarouselCollectionHeight
        {
            get => jCarouselCollectionHeight;
            private set
            {
                jCarouselCollectionHeight = value;
                OnPropertyChanged();
            }
        }

        public double JCarouselImageHeight
        {
            get => jCarouselImageHeight;
            private set
            {
                jCarouselImageHeight = value;
                OnPropertyChanged();
            }
        }

        public double JCarouselFrameWidth
        {
            get => jCarouselFrameWidth;
            private set
            {
                jCarouselFrameWidth = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only the categories flagged for the home page, capped at 6 or 10; the full list is in
        /// AllCategories.
        /// </summary>
        public ObservableRangeCollection<CategoryModel> Categories
        {
            get => categories;
            set
            {
                categories = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the banner zones, every slide of the top zone is exposed so the view can page
        /// through them.
        /// </summary>
        public ObservableRangeCollection<AnywhereSliderModel> HomepageTopAnywhereSliders
        {
            get => homepageTopAnywhereSliders;
            set
            {
                homepageTopAnywhereSliders = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// First slide of its zone, or null when the zone came back with no slides; it also stays
        /// null when the response has no entry for that zone.
        /// </summary>
        public AnywhereSliderModel BannerHomepage1AnywhereSlider
        {
            get => bannerHomepage1AnywhereSlider;
            set
            {
                bannerHomepage1AnywhereSlider = value;
                OnPropertyChanged();
            }
        }

        public AnywhereSliderModel BannerHomepage2AnywhereSlider
        {
            get => bannerHomepage2AnywhereSlider;
            set
            {
                bannerHomepage2AnywhereSlider = value;
                OnPropertyChanged();
            }
        }

        public AnywhereSliderModel BannerHomepage3AnywhereSlider
        {
            get => bannerHomepage3AnywhereSlider;
            set
            {
                bannerHomepage3AnywhereSlider = value;
                OnPropertyChanged();
            }
        }

        public AnywhereSliderModel Homepage1AnywhereSlider
        {
            get => homepage1AnywhereSlider;
            set
            {
                homepage1AnywhereSlider = value;
                OnPropertyChanged();
            }
        }

        public AnywhereSliderModel Homepage2AnywhereSlider
        {
            get => homepage2AnywhereSlider;
            set
            {
                homepage2AnywhereSlider = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Built by PrepareTestimonials from the testimonial zone's slides; despite its name it
        /// holds TestimonialModel items, not sliders.
        /// </summary>
        public ObservableRangeCollection<TestimonialModel> TestimonialsImageAnywhereSliders
        {
            get => testimonialsImageAnywhereSliders;
            set
            {
                testimonialsImageAnywhereSliders = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// First carousel of its zone, or null when the zone has none; the other carousels of the
        /// zone are kept only in the private collection below.
        /// </summary>
        public JCarouselModel HomePageBeforeCategoriesJCarouselModel
        {
            get => homePageBeforeCategoriesJCarouselModel;
            private set
            {
                homePageBeforeCategoriesJCarouselModel = value;
                OnPropertyChanged();
            }
        }

        public JCarouselModel HomePageBeforeNewsJCarouselModel
        {
            get => homePageBeforeNewsJCarouselModel;
            private set
            {
                homePageBeforeNewsJCarouselModel = value;
                OnPropertyChanged();
            }
        }

        public JCarouselModel HomePageBeforeProductsJCarouselModel
        {
            get => homePageBeforeProductsJCarouselModel;
            private set
            {
                homePageBeforeProductsJCarouselModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// These private collections still raise PropertyChanged, but only their first item is read
        /// elsewhere.
        /// </summary>
        private ObservableRangeCollection<JCarouselModel> HomepageBeforeCategoriesJCarousels
        {
            get => homepageBeforeCategoriesJCarousels;
            set
            {
                homepageBeforeCategoriesJCarousels = value;
                OnPropertyChanged();
            }
        }

        private ObservableRangeCollection<JCarouselModel> HomepageBeforeNewsJCarousels
        {
            get => homepageBeforeNewsJCarousels;
            set
            {
                homepageBeforeNewsJCarousels = value;
                OnPropertyChanged();
            }
        }

        private ObservableRangeCollection<JCarouselModel> HomepageBeforeProductsJCarousels
        {
            get => homepageBeforeProductsJCarousels;
            set
            {
                homepageBeforeProductsJCarousels = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Has no change notification; only the Manufacturers of its first carousel reach the view.
        /// </summary>
        private IList<JCarouselModel> HomepageBeforePollJCarousels { get; set; }

        public ObservableRangeCollection<ManufacturerModel> HomepageBeforePollJCarouselManufacturers
        {
            get => homepageBeforePollJCarouselManufacturers;
            set
            {
                homepageBeforePollJCarouselManufacturers = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Flattened product overviews from every sale-of-the-day offer, in offer order.
        /// </summary>
        public ObservableRangeCollection<ProductOverviewModel> SaleOfTheDayProducts
        {
            get => saleOfTheDayProducts;
            set
            {
                saleOfTheDayProducts = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Bound to the newsletter input; cleared only after a successful subscription, so a failed
        /// attempt keeps what the user typed.
        /// </summary>
        public string EmailNewsletterSubscribe
        {
            get => emailToNewsletterSubscribe;
            set
            {
                emailToNewsletterSubscribe = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each command property builds a new AsyncCommand every time it is read, so the view uses
        /// whichever instance it got when it bound.
        /// </summary>
        public IAsyncCommand SideMenuCommand => new AsyncCommand(SideMenuPressedAsync);

        /// <summary>
        /// Takes the page's ScrollView so the search popup can receive the current vertical scroll
        /// offset.
        /// </summary>
        public IAsyncCommand<ScrollView> SearchCommand => new AsyncCommand<ScrollView>(SearchPressedAsync);

        public IAsyncCommand<AnywhereSliderModel> SlideCommand => new AsyncCommand<AnywhereSliderModel>(SlidePressedAsync);

        public IAsyncCommand<CategoryModel> CategoryCommand => new AsyncCommand<CategoryModel>(CategoryPressedAsync);

        public IAsyncCommand AllCategoriesCommand => new AsyncCommand(AllCategoriesPressedAsync);

        /// <summary>
        /// Accepts any BaseModelWithId, so category, carousel and sale items can share it; only Id
        /// is used.
        /// </summary>
        public IAsyncCommand<BaseModelWithId> ProductCommand => new AsyncCommand<BaseModelWithId>(ProductPressedAsync);

        public IAsyncCommand<ProductSimpleModel> AddToCartCommand => new AsyncCommand<ProductSimpleModel>(AddToCartPressedAsync);

        public IAsyncCommand<ManufacturerModel> ManufacturerCommand => new AsyncCommand<ManufacturerModel>(ManufacturerPressedAsync);

        public IAsyncCommand SubscribeToNewsletterCommand => new AsyncCommand(SubscribeToNewsletterPressedAsync);

        public IAsyncCommand FacebookCommand => new AsyncCommand(FacebookPressedAsync);

        public IAsyncCommand InstagramCommand => new AsyncCommand(InstagramPressedAsync);

        public IAsyncCommand ManufacturersCommand => new AsyncCommand(ManufacturersPressedAsync);

        public IAsyncCommand OnSaleCategoryCommand => new AsyncCommand(OnSaleCategoryPressedAsync);

        public IAsyncCommand PaymentAndFinancingCommand => new AsyncCommand(PaymentAndFinancingPressedAsync);

        public IAsyncCommand ShippingAndPaymentCommand => new AsyncCommand(ShippingAndPaymentPressedAsync);

        /// <summary>
        /// Must run after construction because the fetches below read the pixel sizes set in the
        /// constructor.
        /// </summary>
        public override async Task InitializeAsync()
        {
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);
            // Convert.ToInt32 turns a null string into 0, but non-numeric stored text throws
            // FormatException here, before any fetch starts.
            CurrencyPosition = (CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

            // The fetches run at the same time and each catches its own exceptions, so WhenAll
            // waits for all of them even when one fails; they touch separate properties.
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                FetchCategoriesAsync(),
                FetchWidgetZoneAnywhereSlidersAsync(new List<string>
                {
                    PublicWidgetZones.HomepageTop,
                    PublicWidgetZones.BannerHomepage1,
                    PublicWidgetZones.BannerHomepage2,
                    PublicWidgetZones.BannerHomepage3,
                    PublicWidgetZones.Homepage1,
                    PublicWidgetZones.Homepage2,
                    PublicWidgetZones.TestimonialsImage
                }),
                FetchWidgetZoneJCarouselsAsync(new List<string>
                {
                    PublicWidgetZones.HomepageBeforeCategories,
                    PublicWidgetZones.HomepageBeforeNews,
                    PublicWidgetZones.HomepageBeforeProducts,
                    PublicWidgetZones.HomepageBeforePoll
                }),
                FetchSaleOfTheDayOffersAsync()
            });

            // Cleared after every fetch has finished, whether or not it succeeded, so the
            // placeholders give way to whatever data arrived.
            IsVisibleShimmer = false;
        }

        /// <summary>
        /// Opens the flyout menu only when the main navigation stack holds exactly one page; a
        /// deeper stack, or a null stack (the null-conditional Count is not 1), does nothing.
        /// </summary>
        private static Task SideMenuPressedAsync()
        {
            if (MainPagesContainerPage.MainNavigation.NavigationStack?.Count != 1)
            {
                return Task.CompletedTask;
            }

            MainPagesContainerPage.FlyoutPage.IsPresented = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing without a ScrollView; otherwise opens the search popup with the current
        /// ScrollY.
        /// </summary>
        private static async Task SearchPressedAsync(ScrollView scrollView)
        {
            if (scrollView == null)
            {
                return;
            }

            await MainPagesContainerPage.PushPopupAsync(new SearchPopupPage(scrollView.ScrollY));
        }

        /// <summary>
        /// Dispatches on the slide's configured action; a slide with no action does nothing, and
        /// any Action value without a case below is ignored.
        /// </summary>
        private static async Task SlidePressedAsync(AnywhereSliderModel slider)
        {
            if (slider?.SlideAction == null)
            {
                return;
            }

            switch (slider.SlideAction.Action)
            {
                // An EntityId of 0 is treated as no target, and nothing is opened.
                case Action.GoToEntity:
                    if (slider.SlideAction.EntityId == 0)
                    {
                        break;
                    }

                    switch (slider.SlideAction.EntityType)
                    {
                        case EntityType.None:
                            break;
                        case EntityType.Category:
                            // Category links put the id in the first ProductsPage argument and 0
                            // in the second; the manufacturer case below swaps them, as
                            // ManufacturerPressedAsync does.
                            await MainPagesContainerPage.PushAsync(new ProductsPage(slider.SlideAction.EntityId, 0, null,
                                slider.SlideAction.EntityName, false));
                            break;
                        case EntityType.Manufacturer:
                            await MainPagesContainerPage.PushAsync(new ProductsPage(0, slider.SlideAction.EntityId, null,
                                slider.SlideAction.EntityName, false));
                            break;
                        case EntityType.Product:
                            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(slider.SlideAction.EntityId));
                            break;
                        case EntityType.Topic:
                            // Topic pages are given the stored token, which is null when none is
                            // stored.
                            string token = await SecureStorage.GetAsync(Defaults.TokenKey);

                            await MainPagesContainerPage.PushAsync(new TopicPage(slider.SlideAction.EntityId, token));
                            break;
                        default:
                            // An EntityType value without a case throws here; this method does not
                            // catch it.
                            throw new ArgumentOutOfRangeException();
                    }

                    break;
                // Finds a page type by name through reflection. It keeps only top-level types
                // (nested types report MemberTypes.NestedType) whose full name starts with the
                // views namespace but which are not directly in it, so only sub-namespaces count.
                // It then takes the first type whose name contains TargetUrl, ignoring case.
                // GetTypes has no guaranteed order, so a TargetUrl that fits several type names
                // can match any of them.
                case Action.GoToPage:
                    Type pageType = Assembly.GetExecutingAssembly().GetTypes()
                        .Where(type => type.MemberType.HasFlag(MemberTypes.TypeInfo) &&
                                       type.FullName != null &&
                                       type.FullName.StartsWith(Defaults.ViewsNamespace) &&
                                       type.FullName != Defaults.ViewsNamespace + "." + type.Name)
                        .FirstOrDefault(type => type.Name.Contains(slider.SlideAction.TargetUrl,
                            StringComparison.InvariantCultureIgnoreCase));

                    if (pageType != null)
                    {
                        // A parameterless constructor is tried first; the page is wrapped in a
                        // NavigationPage with its bar hidden before it is pushed.
                        ConstructorInfo constructor = pageType.GetConstructor(Type.EmptyTypes);

                        if (constructor != null)
                        {
                            var page = new NavigationPage(Activator.CreateInstance(pageType) as Page);

                            NavigationPage.SetHasNavigationBar(page, false);

                            await MainPagesContainerPage.PushAsync(page);
                        }
                        else
                        {
                            // Otherwise a constructor taking one string is used only when that
                            // parameter is named authenticationToken, and the stored token is
                            // passed to it; any other signature leaves the tap without effect.
                            constructor = pageType.GetConstructor(new[] { typeof(string) });

                            if (constructor != null)
                            {
                                if (constructor.GetParameters()[0].Name == "authenticationToken")
                                {
                                    string token = await SecureStorage.GetAsync(Defaults.TokenKey);

                                    var page = new NavigationPage(Activator.CreateInstance(pageType, token) as Page);

                                    NavigationPage.SetHasNavigationBar(page, false);

                                    await MainPagesContainerPage.PushAsync(page);
                                }
                            }
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Switches the bar to the product-search tab and pops that tab's stack (Detail child 1) to
        /// its root before pushing the filtered products page, so the pop runs first and the
        /// products page is pushed last.
        /// </summary>
        private static async Task CategoryPressedAsync(CategoryModel category)
        {
            if (category == null)
            {
                return;
            }

            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;

            await MainPagesContainerPage.ContainerPage.Detail.Children[1].Navigation.PopToRootAsync();

            await MainPagesContainerPage.PushAsync(new ProductsPage(category.Id, 0, null, category.Name, false));
        }

        /// <summary>
        /// Same tab switch and pop as CategoryPressedAsync but pushes nothing, leaving the search
        /// tab at its root page.
        /// </summary>
        private static async Task AllCategoriesPressedAsync()
        {
            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;

            await MainPagesContainerPage.ContainerPage.Detail.Children[1].Navigation.PopToRootAsync();
        }

        private static async Task ProductPressedAsync(BaseModelWithId product)
        {
            if (product == null)
            {
                return;
            }

            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(product.Id));
        }

        /// <summary>
        /// Fetches full product details first because the tapped model does not say whether
        /// attributes must be chosen. With attributes, a popup handles the choice and the add.
        /// Without them, the product is added directly with the details' EnteredQuantity, and a
        /// toast and a confirmation popup are shown. Any failure ends in a toast, and IsBusy is
        /// reset in finally.
        /// </summary>
        private async Task AddToCartPressedAsync(ProductSimpleModel product)
        {
            if (product == null)
            {
                return;
            }

            try
            {
                IsBusy = true;

                var cartProductDetails = await productService.GetProductDetailsAsync(product.Id);

                // A null attribute list makes the null-conditional comparison false, so such
                // products go straight to the cart.
                if (cartProductDetails.ProductAttributes?.Count > 0)
                {
                    await MainPagesContainerPage.PushPopupAsync(new
                        ProductAttributesPopupPage(cartProductDetails, cartProductDetails.ProductAttributes,
                            ShoppingCartType.ShoppingCart));
                }
                else
                {
                    await shoppingCartService.AddProductToCartAsync(product.Id, ShoppingCartType.ShoppingCart,
                        cartProductDetails.AddToCart.EnteredQuantity, cartProductDetails);

                    ToastNotificationService.ShortAlert("Produsul a fost adăugat în coșul de cumpărături");

                    // The popup model mixes the tapped item's name and display price with the
                    // numeric price from the freshly fetched details.
                    await MainPagesContainerPage.PushPopupAsync(new ProductAddedToCartPopupPage(new ProductSimpleModel
                    {
                        Id = product.Id,
                        Name = product.Name,
                        ProductPrice = product.ProductPrice,
                        ProductPriceValue = cartProductDetails.ProductPrice.PriceValue
                    }, ShoppingCartType.ShoppingCart));
                }
            }
            catch (Exception exception)
            {
                // CustomException messages are shown as a long toast and any other exception as
                // the generic short message; every catch block in this class uses this same split.
                if (exception is CustomException customException)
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
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the products page filtered by manufacturer: 0 goes in the category argument and
        /// the manufacturer id in the second.
        /// </summary>
        private static async Task ManufacturerPressedAsync(ManufacturerModel manufacturer)
        {
            if (manufacturer == null)
            {
                return;
            }

            await MainPagesContainerPage.PushAsync(new ProductsPage(0, manufacturer.Id, null, manufacturer.Name,
                false));
        }

        /// <summary>
        /// IsBusy is set before the try so the finally always clears it.
        /// </summary>
        private async Task SubscribeToNewsletterPressedAsync()
        {
            IsBusy = true;

            try
            {
                // Validation failures throw a CustomException so the shared catch shows its
                // message as a long toast; a blank address is rejected even when IsInvalidEmail is
                // false.
                if (IsInvalidEmail || string.IsNullOrWhiteSpace(EmailNewsletterSubscribe))
                {
                    throw new CustomException("Unele câmpuri sunt necompletate sau nu conțin date valide");
                }

                await newsletterService.SubscribeToNewsletterAsync(EmailNewsletterSubscribe);

                ToastNotificationService.ShortAlert("Vă mulțumim pentru înregistrare! A fost trimis un e-mail de verificare pe adresa furnizată. Apreciem interesul dumneavoastră.");

                // Reached only when the service call did not throw, so the field is cleared only
                // after success.
                EmailNewsletterSubscribe = string.Empty;
            }
            catch (Exception exception)
            {
                if (exception is CustomException customException)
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
                IsBusy = false;
            }
        }

        /// <summary>
        /// Tries the Facebook app's URI scheme first and opens the web profile in the browser only
        /// when TryOpenAsync reports that no app handled it.
        /// </summary>
        private static async Task FacebookPressedAsync()
        {
            bool canLaunchFacebookApp = await Launcher.TryOpenAsync(new Uri("fb://page/" + Defaults.FacebookUserId));

            if (!canLaunchFacebookApp)
            {
                await Launcher.OpenAsync(new Uri("https://www.facebook.com/" + Defaults.FacebookUserId));
            }
        }

        /// <summary>
        /// Same app-first, browser-fallback order as FacebookPressedAsync, using the Instagram app
        /// scheme.
        /// </summary>
        private static async Task InstagramPressedAsync()
        {
            bool canLaunchInstagramApp = await Launcher.TryOpenAsync(
                new Uri("instagram://user?user_id=" + Defaults.InstagramUserId));

            if (!canLaunchInstagramApp)
            {
                await Launcher.OpenAsync(new Uri("https://www.instagram.com/" + Defaults.InstagramUserId));
            }
        }

        private static async Task ManufacturersPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new BrandsPage());
        }

        /// <summary>
        /// Does nothing until the categories have loaded. If the configured discount category is
        /// not in the list, the page still opens with category id 0 and a fixed fallback title.
        /// </summary>
        private async Task OnSaleCategoryPressedAsync()
        {
            if (AllCategories == null)
            {
                return;
            }

            CategoryModel categoryModel = AllCategories.FirstOrDefault(c => c.Id == Defaults.PriceDiscountsCategoryId);

            await MainPagesContainerPage.PushAsync(new ProductsPage(categoryModel?.Id ?? 0, 0, null,
                categoryModel?.Name ?? "Reduceri de preț", false));
        }

        /// <summary>
        /// Topic pages are given the stored token, which may be null.
        /// </summary>
        private static async Task PaymentAndFinancingPressedAsync()
        {
            string token = await SecureStorage.GetAsync(Defaults.TokenKey);

            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.PaymentInInstallmentsWithoutInterestTopicId,
                token));
        }

        private static async Task ShippingAndPaymentPressedAsync()
        {
            string token = await SecureStorage.GetAsync(Defaults.TokenKey);

            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.ShippingAndPaymentTopicId, token));
        }

        /// <summary>
        /// Keeps the full list for later lookups, then shows the categories flagged for the home
        /// page in service order, at most 10 on tablets and 6 on phones. On failure both properties
        /// keep their previous values (null on first load).
        /// </summary>
        private async Task FetchCategoriesAsync()
        {
            try
            {
                AllCategories = await categoryService.GetCategoriesAsync(CategoryImageSize, true);

                Categories = new ObservableRangeCollection<CategoryModel>(AllCategories
                    .Where(category => category.ShowOnHomePage).Take(Device.Idiom == TargetIdiom.Tablet ? 10 : 6));
            }
            catch (Exception exception)
            {
                if (exception is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                }
                else
                {
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                }
            }
        }

        /// <summary>
        /// One request covers every zone, and each returned entry is routed by its WidgetZone name;
        /// zones absent from the response keep their earlier values, and if a zone appears twice
        /// the later entry wins. Errors are shown through BeginInvokeOnMainThread, unlike
        /// FetchCategoriesAsync and FetchSaleOfTheDayOffersAsync, which show toasts directly.
        /// </summary>
        private async Task FetchWidgetZoneAnywhereSlidersAsync(IEnumerable<string> widgetZones)
        {
            try
            {
                foreach (var anywhereSlider in await sevenSpikesService.GetAnywhereSlidersByWidgetZonesAsync(widgetZones)
                )
                {
                    if (anywhereSlider.WidgetZone == PublicWidgetZones.HomepageTop)
                    {
                        // Each zone can hold several sliders; SelectMany joins all their slides
                        // into one list in order.
                        HomepageTopAnywhereSliders = new ObservableRangeCollection<AnywhereSliderModel>(
                            anywhereSlider.SlidesContainer.Sliders.SelectMany(slider => slider.Slides));
                    }
                    else if (anywhereSlider.WidgetZone == PublicWidgetZones.BannerHomepage1)
                    {
                        BannerHomepage1AnywhereSliders = new ObservableRangeCollection<AnywhereSliderModel>(
                            anywhereSlider.SlidesContainer.Sliders.SelectMany(slider => slider.Slides));

                        // The property pattern matches only a non-null, non-empty list, so an
                        // empty zone sets the banner to null rather than throwing.
                        BannerHomepage1AnywhereSlider = BannerHomepage1AnywhereSliders is { Count: > 0 }
                            ? BannerHomepage1AnywhereSliders[0]
                            : null;
                    }
                    else if (anywhereSlider.WidgetZone == PublicWidgetZones.BannerHomepage2)
                    {
                        BannerHomepage2AnywhereSliders = new ObservableRangeCollection<AnywhereSliderModel>(
                            anywhereSlider.SlidesContainer.Sliders.SelectMany(slider => slider.Slides));

                        BannerHomepage2AnywhereSlider = BannerHomepage2AnywhereSliders is { Count: > 0 }
                            ? BannerHomepage2AnywhereSliders[0]
                            : null;
                    }
                    else if (anywhereSlider.WidgetZone == PublicWidgetZones.BannerHomepage3)
                    {
                        BannerHomepage3AnywhereSliders = new ObservableRangeCollection<AnywhereSliderModel>(
                            anywhereSlider.SlidesContainer.Sliders.SelectMany(slider => slider.Slides));

                        BannerHomepage3AnywhereSlider = BannerHomepage3AnywhereSliders is { Count: > 0 }
                            ? BannerHomepage3AnywhereSliders[0]
                            : null;
                    }
                    else if (anywhereSlider.WidgetZone == PublicWidgetZones.Homepage1)
                    {
                        Homepage1AnywhereSliders = new ObservableRangeCollection<AnywhereSliderModel>(
                            anywhereSlider.SlidesContainer.Sliders.SelectMany(slider => slider.Slides));

                        Homepage1AnywhereSlider =
                            Homepage1AnywhereSliders is { Count: > 0 } ? Homepage1AnywhereSliders[0] : null;
                    }
                    else if (anywhereSlider.WidgetZone == PublicWidgetZones.Homepage2)
                    {
                        Homepage2AnywhereSliders = new ObservableRangeCollection<AnywhereSliderModel>(
                            anywhereSlider.SlidesContainer.Sliders.SelectMany(slider => slider.Slides));

                        Homepage2AnywhereSlider =
                            Homepage2AnywhereSliders is { Count: > 0 } ? Homepage2AnywhereSliders[0] : null;
                    }
                    else if (anywhereSlider.WidgetZone == PublicWidgetZones.TestimonialsImage)
                    {
                        // The testimonial zone's slides are flattened like the others and passed
                        // on; PrepareTestimonials has its own catch, so a failure there does not
                        // stop the loop over the remaining zones.
                        var imageGroups = new ObservableRangeCollection<AnywhereSliderModel>(
                            anywhereSlider.SlidesContainer.Sliders.SelectMany(slider => slider.Slides));
                        
                        PrepareTestimonials(imageGroups);
                    }
                }
            }
            catch (Exception exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (exception is CustomException customException)
                    {
                        ToastNotificationService.LongAlert(customException.Message);
                    }
                    else
                    {
                        ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                    }
                });
            }
        }

        /// <summary>
        /// Requests carousels for all four zones in one call with the pixel size from the
        /// constructor, then routes each entry by WidgetZone in the same way as the slider fetch.
        /// </summary>
        private async Task FetchWidgetZoneJCarouselsAsync(IEnumerable<string> widgetZones)
        {
            try
            {
                foreach (var jCarousel in await sevenSpikesService.GetJCarouselsByWidgetZonesAsync(widgetZones,
                    imageSize: JCarouselImageSize))
                {
                    if (jCarousel.WidgetZone == PublicWidgetZones.HomepageBeforeCategories)
                    {
                        HomepageBeforeCategoriesJCarousels = new ObservableRangeCollection<JCarouselModel>(jCarousel.Items);

                        HomePageBeforeCategoriesJCarouselModel = HomepageBeforeCategoriesJCarousels is { Count: > 0 }
                            ? HomepageBeforeCategoriesJCarousels[0]
                            : null;
                    }
                    else if (jCarousel.WidgetZone == PublicWidgetZones.HomepageBeforeNews)
                    {
                        HomepageBeforeNewsJCarousels = new ObservableRangeCollection<JCarouselModel>(jCarousel.Items);

                        HomePageBeforeNewsJCarouselModel = HomepageBeforeNewsJCarousels is { Count: > 0 }
                            ? HomepageBeforeNewsJCarousels[0]
                            : null;
                    }
                    else if (jCarousel.WidgetZone == PublicWidgetZones.HomepageBeforeProducts)
                    {
                        HomepageBeforeProductsJCarousels = new ObservableRangeCollection<JCarouselModel>(jCarousel.Items);

                        HomePageBeforeProductsJCarouselModel = HomepageBeforeProductsJCarousels is { Count: > 0 }
                            ? HomepageBeforeProductsJCarousels[0]
                            : null;
                    }
                    else if (jCarousel.WidgetZone == PublicWidgetZones.HomepageBeforePoll)
                    {
                        // For this zone only the manufacturers of the first carousel are exposed;
                        // an empty zone sets them to null.
                        HomepageBeforePollJCarousels = new ObservableRangeCollection<JCarouselModel>(jCarousel.Items);

                        HomepageBeforePollJCarouselManufacturers = HomepageBeforePollJCarousels is { Count: > 0 }
                            ? HomepageBeforePollJCarousels[0].Manufacturers
                            : null;
                    }
                }
            }
            catch (Exception exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (exception is CustomException customException)
                    {
                        ToastNotificationService.LongAlert(customException.Message);
                    }
                    else
                    {
                        ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                    }
                });
            }
        }

        /// <summary>
        /// Queries the HomepageBeforeBestSellers zone, which is not in the zone lists passed from
        /// InitializeAsync, and flattens the products of every returned offer into overview models.
        /// </summary>
        private async Task FetchSaleOfTheDayOffersAsync()
        {
            try
            {
                var saleOfTheDayOffers =
                    await sevenSpikesService.GetSaleOfTheDayOffersByWidgetZoneAsync(
                        PublicWidgetZones.HomepageBeforeBestSellers);

                SaleOfTheDayProducts = new ObservableRangeCollection<ProductOverviewModel>(
                    saleOfTheDayOffers.SelectMany(saleOfTheDayOffer =>
                        saleOfTheDayOffer.Products.Select(product => product.ProductOverviewModel)));
            }
            catch (Exception exception)
            {
                if (exception is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                }
                else
                {
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                }
            }
        }

        /// <summary>
        /// Copies each slide's system name and image URLs into a TestimonialModel, then fills in
        /// the name, text and Instagram handle from a fixed table keyed by image path. Slides whose
        /// path is not in the table stay in the list with those fields unset. A slide with a null
        /// ImageUrl throws on Replace; the catch then shows a toast and the testimonials are not
        /// updated.
        /// </summary>
        private void PrepareTestimonials(IEnumerable<AnywhereSliderModel> testimonialsSlides)
        {
            try
            {
                var allTestimonials = testimonialsSlides.Select(slide => new TestimonialModel
                {
                    SystemName = slide.SystemName,
                    MobileImageUrl = slide.MobileImageUrl,
                    ImageUrl = slide.ImageUrl
                }).ToList();

                foreach (var testimonial in allTestimonials)
                {
                    // The base API URL is removed from the image URL so the remaining relative
                    // path can be compared with the fixed keys; the comparison is exact and
                    // case-sensitive, so a re-uploaded image with a new path no longer matches.
                    switch (testimonial.ImageUrl.Replace(ApiDefaults.BaseApiUrl, string.Empty))
                    {
                        case "/images/thumbs/0008769_0008456_0006419_1.jpeg":
                            testimonial.Name = "Andrei Marin";
                            testimonial.Text =
                                "Printre cele mai bune firme de distribuție de produse de Barbering din Romania, din punct de vedere al produselor pe care le distribuie cât și în ceea ce privește profesionalismul organizării și interacțiunii cu clienții. I ❤️ NORTHLINE SUPPLY!";
                            testimonial.Instagram = "andrei.marin.cuts";
                            break;

                        case "/images/thumbs/0008770_0008457_0006420_2.jpeg":
                            testimonial.Name = "Dan Lupu";
                            testimonial.Text =
                                "Am reușit să găsesc tot timpul ceea ce mi-am dorit și am beneficiat tot timpul de cele mai mici prețuri din România!!! Daca vrei să ai cele mai calitative produse și ustensile atunci Northline Supply este locul! Oferi calitate, primești calitate! RECOMAND! 10/10";
                            testimonial.Instagram = "dan.lupu";
                            break;

                        case "/images/thumbs/0008794_0008459_0006422_4.jpeg":
                            testimonial.Name = "Sorin Vlad";
                            testimonial.Text =
                                "Recomand cu încredere Northline Supply pentru diversitatea serviciilor și produselor pe care le oferă! Sunt foarte prompți din punct de vedere al livrării, iar serviciul de asistență și service este un plus valoare destul de interesant atunci când ai nevoie! Felicitari pentru ceea ce faceți și mulțumim pentru servicile voastre.";
                            testimonial.Instagram = "sorinvlad";
                            break;

                        case "/images/thumbs/0008795_0008458_0006421_3.jpeg":
                            testimonial.Name = "Paul Stoica";
                            testimonial.Text =
                                "Una dintre cele mai bune firme distribuitoare de produse de barbering din România. Profesionșiti și punctuali. Recomand cu încredere!";
                            testimonial.Instagram = "paul.stoica1";
                            break;

                        case "/images/thumbs/0008774_0008465_13138862_514400335417613_8816981756260649083_n.jpeg":
                            testimonial.Name = "Victor Neagu";
                            testimonial.Text =
                                "Dacă la un moment dat am nevoie de un upgrade în materie de produse sau ustensile de tuns, primul gând este să intru imediat pe www.northline.example, pe lângă faptul că gasești acolo tot ce ai nevoie, profesionalismul și promptitudinea este la ea acasa! Așa că recomand cu drag Northline Supply!";
                            testimonial.Instagram = "neagu.cuts";
                            break;

                        case "/images/thumbs/0008775_0008466_2022-02-07_13-30-41.jpeg":
                            testimonial.Name = "Emil Toma";
                            testimonial.Text =
                                "Pentru mine Northline Supply este mai mult decât un magazin, este un partener și prieten de nădejde în evoluția carierei mele și a cursanților mei!";
                            testimonial.Instagram = "emiltm";
                            break;

                        case "/images/thumbs/0008776_0008467_6.jpeg":
                            testimonial.Name = "Liviu Dinu";
                            testimonial.Text =
                                "Recomand Northline Supply din foarte multe motive! Produsele 100% originale la un preț corect, ajung în posesia cumpărătorului, la timp și de fiecare dată ambalate corespunzător! Pe site găsim o gamă largă de produse de cea mai bună calitate și pentru bugetul fiecăruia, chiar și pentru cei începători care probabil nu dispun de un buget foarte mare.";
                            testimonial.Instagram = "liviu_dinu_";
                            break;

                        case "/images/thumbs/0008777_0008468_5.jpeg":
                            testimonial.Name = "Tudor Frizerul";
                            testimonial.Text =
                                "Întotdeauna am apreciat și recomandat profesionalismul, iar Northline Supply este fără doar și poate o întreagă echipă de profesioniști! Un raport calitate-preț rar întâlnit cu o gamă largă de produse, ceea ce este de mare ajutor pentru industria Barberingului din Romania! Big up Northline Supply!";
                            testimonial.Instagram = "tudor_the_cutter";
                            break;
                    }
                }

                // The property is assigned once, after every testimonial is filled, so the view
                // gets the completed list in a single change notification.
                TestimonialsImageAnywhereSliders =
                    new ObservableRangeCollection<TestimonialModel>(allTestimonials);
            }
            catch (Exception exception)
            {
                // Shows the toast directly on the calling thread, which here is the slider fetch's
                // continuation.
                if (exception is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                }
                else
                {
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                }
            }
        }
    }
}
