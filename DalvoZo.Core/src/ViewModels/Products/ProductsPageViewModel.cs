/*
 * View model for a product list page that shows one of four sources: a category, a manufacturer, a
 * keyword search, or a fixed list of new products. InitializeAsync picks the source, then loads
 * subcategories, products and base initialization at the same time. FetchProductsAsync resets
 * paging and loads filter options when needed. For landing-page categories it also applies the
 * countdown, background, logo and colors, then hands off to the filter-based or keyword-based
 * fetcher. CatalogProductsCommand is shared state: it carries paging, ordering and filters, and
 * the order picker, the filters page callback and infinite scrolling all change it in place. The
 * commands send taps to navigation pages and to the shopping cart service.
 */
using AutoMapper;
using DalvoZo.Core.ApiClient;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Services.Catalog;
using DalvoZo.Core.ApiClient.Services.Product;
using DalvoZo.Core.ApiClient.Services.SevenSpikes;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.Services.Products;
using DalvoZo.Core.Services.SevenSpikes;
using DalvoZo.Core.Services.ShoppingCart;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Plugin.StoreReview;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Products
{
    public sealed class ProductsPageViewModel : BaseViewModel
    {
        private readonly ICatalogApiService catalogApiService;
        private readonly IProductApiService productApiService;
        private readonly IProductService productService;
        private readonly ISevenSpikesApiService sevenSpikesApiService;
        private readonly ISevenSpikesService sevenSpikesService;
        private readonly IShoppingCartService shoppingCartService;
        private readonly IStatusBarService statusBarService;
        /// <summary>
        /// Countdown shown on landing pages; it is set from the category details and then lowered
        /// by one second per timer tick.
        /// </summary>
        private TimeSpan counterRemainingTime;
        private string landingPageBackground;
        private string landingPageLogo;
        private bool isCounterEnabled;
        /// <summary>
        /// Guards against starting a second Device.StartTimer loop while one is still counting
        /// down.
        /// </summary>
        private bool isCounterTimerRunning;
        private bool isLandingPage;
        private bool isLoadingMore;
        private bool filtersEnabled;
        /// <summary>
        /// Requested subcategory image size in device pixels; it is also used to keep only the
        /// subcategories whose image URL number matches this size.
        /// </summary>
        private readonly int subcategoryImageSize;
        /// <summary>
        /// Last page loaded into Products; FetchProductsAsync resets it to 1 and
        /// LoadMoreProductsAsync advances it.
        /// </summary>
        private int currentPageNumber;
        /// <summary>
        /// Page count reported by the last fetch; it is 0 when the response had no payload, which
        /// stops further paging.
        /// </summary>
        private int totalPageNumber;
        /// <summary>
        /// Filter options for the current category or manufacturer; they are reused across fetches
        /// until a subcategory is entered, and they are passed to every filter-based product
        /// request.
        /// </summary>
        private DalvoZo.Core.Models.SevenSpikes.FilterGroupModel filterGroupModel;
        private string title;
        private bool enableOrderBy;
        /// <summary>
        /// Lets the filter-based fetch rebuild the order-by picker only once; it is cleared after
        /// the first rebuild.
        /// </summary>
        private bool refreshProductsBasedOnOrderBy;
        private DalvoZo.Core.Models.SpecificationAtributes.SelectListItem selectedOrderMethod;
        private ObservableRangeCollection<DalvoZo.Core.Models.Categories.SubcategorySimpleModel> subcategories;
        private ObservableRangeCollection<DalvoZo.Core.Models.Products.ProductSimpleModel> products;
        private ObservableRangeCollection<DalvoZo.Core.Models.SpecificationAtributes.SelectListItem> orderByPickerItems;
        private double subcategoryFrameWidth;
        private double productFrameWidth;
        private double productImageWidth;
        /// <summary>
        /// Set when a subcategory is tapped so that the next product fetch reloads filter options
        /// for that subcategory.
        /// </summary>
        private bool enteredSubcategory;
        private bool noProductsAfterFilters;
        private double subcategoriesCollectionHeight;
        private Thickness subcategoriesCollectionMargin;
        private string currency;
        private CurrencyPosition currencyPosition;
        /// <summary>
        /// Theme colors bound by the view and passed to pushed pages and popups; landing-page
        /// categories can override them.
        /// </summary>
        private Color? mainColor, secondColor, fontColor, borderColor, secondFontColor;

        /// <summary>
        /// Wires the services, builds the starting product request and works out layout sizes from
        /// the device screen and idiom.
        /// </summary>
        public ProductsPageViewModel(
            ICatalogApiService catalogApiService,
            IProductApiService productApiService,
            IProductService productService,
            ISevenSpikesApiService sevenSpikesApiService,
            ISevenSpikesService sevenSpikesService,
            IShoppingCartService shoppingCartService) : base(true)
        {
            this.catalogApiService = catalogApiService;
            this.productApiService = productApiService;
            this.productService = productService;
            this.sevenSpikesApiService = sevenSpikesApiService;
            this.sevenSpikesService = sevenSpikesService;
            this.shoppingCartService = shoppingCartService;

            // The status bar service comes from the Xamarin.Forms DependencyService, not from
            // constructor injection.
            statusBarService = DependencyService.Get<IStatusBarService>();

            // SelectedOrderMethod is still null at this point, so OrderBy always starts at 0; page
            // 1 with 20 items per page is the first request.
            CatalogProductsCommand = new CatalogProductsCommandDto
            {
                PageSize = 20,
                PageNumber = 1,
                OrderBy = SelectedOrderMethod != null && int.TryParse(SelectedOrderMethod.Value, out int value) ? value : 0
            };
            enteredSubcategory = false;

            // For example, a scaling factor of 3 gives 70 × 3 = 210 pixels.
            subcategoryImageSize = Convert.ToInt32(70 * Device.Info.ScalingFactor);
            // Two product columns in pixels: a 360-wide phone at scale 3 gives (360 − 38) / 2 × 3
            // = 483.
            ProductImageSize = Convert.ToInt32((Device.Info.ScaledScreenSize.Width - (Device.Idiom == TargetIdiom.Tablet ? 50 : 38)) / 2 * Device.Info.ScalingFactor);
            // Fits 3.5 subcategory tiles on phones (6.5 on tablets) after margins and six gaps:
            // (360 − 32 − 60) / 3.5 ≈ 76.6 on a 360-wide phone. FetchSubcategoriesAsync later
            // replaces this value.
            SubcategoryFrameWidth = (Device.Info.ScaledScreenSize.Width - 32 - (Device.Idiom == TargetIdiom.Tablet ? 19 : 10) * 6) / (Device.Idiom == TargetIdiom.Tablet ? 6.5 : 3.5);
            // Half the screen minus 78 of padding: a 360-wide phone gives (360 − 78) / 2 = 141.
            ProductFrameWidth = (Device.Info.ScaledScreenSize.Width - 78) / 2;
            // For example, a phone gives (360 − 32) / 2 = 164; tablets divide by 4 instead.
            ProductImageWidth = (Device.Info.ScaledScreenSize.Width - 32) / (Device.Idiom == TargetIdiom.Tablet ? 4 : 2);
            refreshProductsBasedOnOrderBy = true;

            // These default colors come from application resources and stay in use unless a
            // landing-page description overrides them.
            MainColor = (Color)Application.Current.Resources["WhiteColor"];
            SecondColor = (Color)Application.Current.Resources["PrimaryColor"];
            FontColor = (Color)Application.Current.Resources["WhiteColor"];
            BorderColor = Color.Transparent;
            SecondFontColor = (Color)Application.Current.Resources["WhiteColor"];
        }

        /// <summary>
        /// Set by the filters callback so that the next landing-page fetch keeps the running
        /// countdown instead of recalculating it; FetchProductsAsync clears it again.
        /// </summary>
        private bool IsFiltersChanged { get; set; }

        /// <summary>
        /// Image size in pixels sent with every product request, so the server returns images sized
        /// for two columns.
        /// </summary>
        private int ProductImageSize { get; }

        public bool IsNewProductsCategory { get; set; }

        public int CurrentCategoryId { get; set; }

        public int CurrentManufacturerId { get; set; }

        public string SearchKeyword { get; set; }

        /// <summary>
        /// Shared product request; it is replaced by the filters page callback, its OrderBy is
        /// updated by SelectedOrderMethod, and its PageNumber is advanced by LoadMoreProductsAsync.
        /// </summary>
        private CatalogProductsCommandDto CatalogProductsCommand { get; set; }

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

        public Thickness SubcategoriesCollectionMargin
        {
            get => subcategoriesCollectionMargin;
            set
            {
                subcategoriesCollectionMargin = value;
                OnPropertyChanged(nameof(SubcategoriesCollectionMargin));
            }
        }

        public double SubcategoriesCollectionHeight
        {
            get => subcategoriesCollectionHeight;
            set
            {
                subcategoriesCollectionHeight = value;
                OnPropertyChanged(nameof(SubcategoriesCollectionHeight));
            }
        }

        public bool NoProductsAfterFilters
        {
            get => noProductsAfterFilters;
            set
            {
                noProductsAfterFilters = value;
                OnPropertyChanged(nameof(NoProductsAfterFilters));
            }
        }

        /// <summary>
        /// Only this class changes the countdown, either from the category details or from the
        /// timer tick.
        /// </summary>
        public TimeSpan CounterRemainingTime
        {
            get => counterRemainingTime;
            private set
            {
                counterRemainingTime = value;
                OnPropertyChanged(nameof(CounterRemainingTime));
            }
        }

        public string LandingPageBackground
        {
            get => landingPageBackground;
            set
            {
                landingPageBackground = value;
                OnPropertyChanged(nameof(LandingPageBackground));
            }
        }

        public string LandingPageLogo
        {
            get => landingPageLogo;
            set
            {
                landingPageLogo = value;
                OnPropertyChanged(nameof(LandingPageLogo));
            }
        }

        public Color? MainColor
        {
            get => mainColor;
            set
            {
                mainColor = value;
                OnPropertyChanged(nameof(MainColor));
            }
        }

        public Color? SecondColor
        {
            get => secondColor;
            set
            {
                secondColor = value;
                OnPropertyChanged(nameof(SecondColor));
            }
        }

        public Color? FontColor
        {
            get => fontColor;
            set
            {
                fontColor = value;
                OnPropertyChanged(nameof(FontColor));
            }
        }

        public Color? BorderColor
        {
            get => borderColor;
            set
            {
                borderColor = value;
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        public Color? SecondFontColor
        {
            get => secondFontColor;
            set
            {
                secondFontColor = value;
                OnPropertyChanged(nameof(SecondFontColor));
            }
        }

        public bool IsCounterEnabled
        {
            get => isCounterEnabled;
            set
            {
                isCounterEnabled = value;
                OnPropertyChanged(nameof(IsCounterEnabled));
            }
        }

        public bool IsLandingPage
        {
            get => isLandingPage;
            set
            {
                isLandingPage = value;
                OnPropertyChanged(nameof(IsLandingPage));
            }
        }

        public bool IsLoadingMore
        {
            get => isLoadingMore;
            set
            {
                isLoadingMore = value;
                OnPropertyChanged(nameof(IsLoadingMore));
            }
        }

        /// <summary>
        /// Bound to the order-by picker; choosing an item changes the shared request's OrderBy, and
        /// OrderByCommand then reloads the products.
        /// </summary>
        public DalvoZo.Core.Models.SpecificationAtributes.SelectListItem SelectedOrderMethod
        {
            get => selectedOrderMethod;
            set
            {
                // A null value or the same reference is ignored, so a lookup that finds no
                // selected item keeps the previous choice.
                if (value == null || selectedOrderMethod == value) { return; }
                selectedOrderMethod = value;
                OnPropertyChanged(nameof(SelectedOrderMethod));
                // A value that is not numeric leaves the current OrderBy unchanged.
                CatalogProductsCommand.OrderBy = int.TryParse(selectedOrderMethod.Value, out int val) ? val : CatalogProductsCommand.OrderBy;
            }
        }

        public bool FiltersEnabled
        {
            get => filtersEnabled;
            set
            {
                filtersEnabled = value;
                OnPropertyChanged(nameof(FiltersEnabled));
            }
        }

        public double SubcategoryFrameWidth
        {
            get => subcategoryFrameWidth;
            set
            {
                subcategoryFrameWidth = value;
                OnPropertyChanged(nameof(SubcategoryFrameWidth));
            }
        }
        public double ProductFrameWidth
        {
            get => productFrameWidth;
            set
            {
                productFrameWidth = value;
                OnPropertyChanged(nameof(ProductFrameWidth));
            }
        }

        public double ProductImageWidth
        {
            get => productImageWidth;
            private set
            {
                productImageWidth = value;
                OnPropertyChanged(nameof(ProductImageWidth));
            }
        }

        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public bool EnableOrderBy
        {
            get => enableOrderBy;
            set
            {
                enableOrderBy = value;
                OnPropertyChanged(nameof(EnableOrderBy));
            }
        }

        public ObservableRangeCollection<DalvoZo.Core.Models.Categories.SubcategorySimpleModel> Subcategories
        {
            get => subcategories;
            set
            {
                subcategories = value;
                OnPropertyChanged(nameof(Subcategories));
            }
        }

        public ObservableRangeCollection<DalvoZo.Core.Models.SpecificationAtributes.SelectListItem> OrderByPickerItems
        {
            get => orderByPickerItems;
            set
            {
                orderByPickerItems = value;
                OnPropertyChanged(nameof(OrderByPickerItems));
            }
        }

        public ObservableRangeCollection<DalvoZo.Core.Models.Products.ProductSimpleModel> Products
        {
            get => products;
            set
            {
                products = value;
                OnPropertyChanged(nameof(Products));
            }
        }

        /// <summary>
        /// Each read of these command properties builds a new AsyncCommand that wraps the matching
        /// private method.
        /// </summary>
        public IAsyncCommand<DalvoZo.Core.Models.Categories.SubcategorySimpleModel> SubcategoryCommand { get => new AsyncCommand<DalvoZo.Core.Models.Categories.SubcategorySimpleModel>(SubcategoryPressedAsync); }

        public IAsyncCommand FiltersCommand { get => new AsyncCommand(FiltersPressedAsync); }

        public IAsyncCommand OrderByCommand { get => new AsyncCommand(OrderByAsync); }

        public IAsyncCommand<DalvoZo.Core.Models.Products.ProductSimpleModel> ProductCommand { get => new AsyncCommand<DalvoZo.Core.Models.Products.ProductSimpleModel>(ProductPressedAsync); }

        public IAsyncCommand<DalvoZo.Core.Models.Products.ProductSimpleModel> AddToCartCommand { get => new AsyncCommand<DalvoZo.Core.Models.Products.ProductSimpleModel>(AddToCartPressedAsync); }

        public IAsyncCommand LoadMoreProductsCommand { get => new AsyncCommand(LoadMoreProductsAsync); }

        public override async Task InitializeAsync()
        {
            // Currency symbol and its position are read from secure storage before any prices are
            // shown.
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);
            // Convert.ToInt32 turns a missing (null) stored value into 0, so CurrencyPosition
            // falls back to its zero value.
            CurrencyPosition = (CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

            // The new-products mode skips category lookup, filters, ordering and subcategory
            // loading completely.
            if (IsNewProductsCategory)
            {
                Title = "Produse noi";
                SubcategoriesCollectionHeight = 0;
                // Zero height and a negative top margin collapse the subcategory strip.
                SubcategoriesCollectionMargin = new Thickness(0, -16, 0, 0);

                // A single empty placeholder subcategory is set in place of real data in this
                // mode.
                Subcategories = new ObservableRangeCollection<DalvoZo.Core.Models.Categories.SubcategorySimpleModel>(
                    new List<DalvoZo.Core.Models.Categories.SubcategorySimpleModel>
                    {
                        new DalvoZo.Core.Models.Categories.SubcategorySimpleModel()
                    });

                // Base initialization and the new-products fetch run at the same time, and the
                // method returns before the normal category flow.
                await Task.WhenAll(new List<Task> { base.InitializeAsync(), FetchNewProductsCategoryAsync() });

                return;
            }

            // Filters are offered only for category or manufacturer browsing, not for keyword
            // search.
            FiltersEnabled = string.IsNullOrWhiteSpace(SearchKeyword);

            // The title is fetched only when no title was passed in and this is not a search; a
            // category id takes precedence over a manufacturer id.
            if (string.IsNullOrEmpty(Title) && string.IsNullOrEmpty(SearchKeyword))
            {
                if (CurrentCategoryId != 0)
                {
                    await FetchCategoryAsync();
                }
                else if (CurrentManufacturerId != 0)
                {
                    await FetchManufacturerAsync();
                }
            }

            // Subcategories, products and base initialization run at the same time; the product
            // fetch uses the shared request, so the initial order and paging apply.
            await Task.WhenAll
            (
                new List<Task>
                {
                    FetchSubcategoriesAsync(CurrentCategoryId),
                    FetchProductsAsync(CatalogProductsCommand, CurrentCategoryId, CurrentManufacturerId),
                    base.InitializeAsync()
                }
            );
        }

        /// <summary>
        /// Drills into a tapped subcategory by reloading both the subcategory strip and the product
        /// list for its id.
        /// </summary>
        private async Task SubcategoryPressedAsync(DalvoZo.Core.Models.Categories.SubcategorySimpleModel subcategory)
        {
            if (subcategory == null)
            {
                return;
            }

            // This flag forces FetchProductsAsync to reload filter options for the new
            // subcategory; the shimmer covers the list while it loads.
            enteredSubcategory = true;
            IsVisibleShimmer = true;

            // Later paging, ordering and filter calls use this id, so they all target the
            // subcategory.
            CurrentCategoryId = subcategory.Id;

            // The product load uses a fresh request rather than CatalogProductsCommand and passes
            // manufacturer 0, so the shared ordering and filters are not applied to this first
            // page.
            await Task.WhenAll
            (
                new List<Task>
                {
                    FetchSubcategoriesAsync(subcategory.Id),
                    FetchProductsAsync(new CatalogProductsCommandDto(), subcategory.Id, 0)
                }
            );
        }

        /// <summary>
        /// Opens the filters page with the current context and filter options;
        /// HandleFiltersChangedAsync is the callback that receives the chosen request.
        /// </summary>
        private async Task FiltersPressedAsync() { await MainPagesContainerPage.PushAsync(new ProductsFiltersPage(CurrentCategoryId, CurrentManufacturerId, SearchKeyword, filterGroupModel, HandleFiltersChangedAsync, MainColor, SecondColor, FontColor), true); }

        /// <summary>
        /// Reloads page 1 with the shared request, whose OrderBy the picker has already updated
        /// through SelectedOrderMethod.
        /// </summary>
        private async Task OrderByAsync()
        {
            IsBusy = true;
            await FetchProductsAsync(CatalogProductsCommand, CurrentCategoryId, CurrentManufacturerId);
            IsBusy = false;
        }

        /// <summary>
        /// Opens the product details page for the tapped product; a null product is ignored.
        /// </summary>
        private static async Task ProductPressedAsync(DalvoZo.Core.Models.Products.ProductSimpleModel product)
        {
            if (product == null)
            {
                return;
            }

            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(product.Id), true);
        }

        /// <summary>
        /// Adds a product to the cart straight from the list, unless it needs attribute choices
        /// first.
        /// </summary>
        private async Task AddToCartPressedAsync(DalvoZo.Core.Models.Products.ProductSimpleModel product)
        {
            if (product == null)
            {
                return;
            }

            try
            {
                IsBusy = true;

                var currentProduct = await productService.GetProductDetailsAsync(product.Id);

                // A product with attributes opens the attributes popup instead, and the cart add
                // is left to that popup; the finally block still clears IsBusy.
                if (currentProduct.ProductAttributes != null &&
                    currentProduct.ProductAttributes.Count > 0)
                {
                    await MainPagesContainerPage.PushPopupAsync(new ProductAttributesPopupPage(currentProduct, currentProduct.ProductAttributes, ShoppingCartType.ShoppingCart, false, MainColor, SecondColor, FontColor), true);

                    return;
                }

                // Uses the quantity and details loaded from the server rather than the list item.
                await shoppingCartService.AddProductToCartAsync(product.Id, ShoppingCartType.ShoppingCart, currentProduct.AddToCart.EnteredQuantity, currentProduct, true);
                ToastNotificationService.ShortAlert("Produsul a fost adăugat în coșul de cumpărături");

                // The confirmation popup shows the list item's name and price text together with
                // the numeric price from the freshly loaded details.
                await MainPagesContainerPage.PushPopupAsync(new ProductAddedToCartPopupPage(new DalvoZo.Core.Models.Products.ProductSimpleModel
                {
                    Id = product.Id,
                    Name = product.Name,
                    ProductPrice = product.ProductPrice,
                    ProductPriceValue = currentProduct.ProductPrice.PriceValue
                }, ShoppingCartType.ShoppingCart, MainColor, SecondColor, FontColor), true);

                currentProduct = null;
            }
            catch (Exception ex)
            {
                // Messages from CustomException are shown to the user in a long toast; any other
                // error shows the generic message.
                if (ex is CustomException customEx) { ToastNotificationService.LongAlert(customEx.Message); }
                else { ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage); }
            }
            finally { IsBusy = false; }
        }

        /// <summary>
        /// Infinite scroll: appends the next page to Products when more pages exist.
        /// </summary>
        private async Task LoadMoreProductsAsync()
        {
            try
            {
                // Stops overlapping calls while a page is still loading.
                if (IsLoadingMore) { return; }

                // For example, with 3 total pages, calls load page 2, then page 3, and then do
                // nothing.
                if (currentPageNumber < totalPageNumber)
                {
                    IsLoadingMore = true;

                    // The shared request carries the page number, so the fetchers request the next
                    // page.
                    currentPageNumber++;
                    CatalogProductsCommand.PageNumber = currentPageNumber;

                    // Uses the same source choice as FetchProductsAsync, but without reload, so
                    // the results are appended to the list.
                    if (string.IsNullOrEmpty(SearchKeyword)) { await FetchProductsByFiltersAsync(CatalogProductsCommand, CurrentCategoryId, CurrentManufacturerId); }
                    else { await FetchProductsByKeywordsAsync(CatalogProductsCommand); }
                }

                IsLoadingMore = false;
            }
            catch { }
        }

        /// <summary>
        /// Callback from the filters page; it is async void because it is used as an event handler.
        /// </summary>
        private async void HandleFiltersChangedAsync(object sender, EventArgs e)
        {
            // Acts only when the event carries a CatalogProductsCommandDto as
            // AddingNewEventArgs.NewObject; any other event is ignored.
            if (e is not AddingNewEventArgs args ||
                args.NewObject is not CatalogProductsCommandDto catalogProductsCommand)
            {
                return;
            }

            IsBusy = true;

            // The filtered request replaces the shared one, so later paging and ordering keep the
            // filters.
            CatalogProductsCommand = catalogProductsCommand;
            // Tells the landing-page branch to keep the running countdown during this reload.
            IsFiltersChanged = true;

            await FetchProductsAsync(CatalogProductsCommand, CurrentCategoryId, CurrentManufacturerId);

            // The empty-result flag is set on the UI thread after the reload finishes.
            Device.BeginInvokeOnMainThread(() =>
            {
                NoProductsAfterFilters = Products.Count == 0;
            });

            IsBusy = false;
        }

        /// <summary>
        /// Loads the new-products list once with the list image size; any failure shows the generic
        /// toast, and the shimmer is always hidden.
        /// </summary>
        private async Task FetchNewProductsCategoryAsync()
        {
            IsVisibleShimmer = true;

            try
            {
                // The result is a tuple whose Item2 is the payload that gets mapped into list
                // models.
                var newProductsCategory = await productApiService.GetNewProductsAsync(ProductImageSize);
                Products = new ObservableRangeCollection<DalvoZo.Core.Models.Products.ProductSimpleModel>(App.Mapper.Map<List<DalvoZo.Core.Models.Products.ProductSimpleModel>>(newProductsCategory.Item2));
            }
            catch { ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage); }
            finally { IsVisibleShimmer = false; }
        }

        /// <summary>
        /// Sets Title from the category name; a missing payload leaves the title unchanged.
        /// </summary>
        private async Task FetchCategoryAsync()
        {
            // A default request and an image size of 0 are used, because only the category name is
            // needed here.
            var categoryResult = await catalogApiService.GetCategoryAsync(new CatalogProductsCommandDto(), CurrentCategoryId, 0);

            if (categoryResult.Item2 == null)
            {
                return;
            }

            Title = categoryResult.Item2.CategoryModelDto.Name;
        }

        /// <summary>
        /// Sets Title from the manufacturer name when the payload is present.
        /// </summary>
        private async Task FetchManufacturerAsync()
        {
            var manufacturerResult = await catalogApiService.GetManufacturerAsync(CurrentManufacturerId);

            if (manufacturerResult.Item2 == null)
            {
                return;
            }

            Title = manufacturerResult.Item2.Name;
        }

        /// <summary>
        /// Loads the child categories of the given id for the horizontal strip and sizes the strip
        /// to fit them.
        /// </summary>
        private async Task FetchSubcategoriesAsync(int subcategoryId)
        {
            var subcategoriesResult = await catalogApiService.GetCategoryAsync(new CatalogProductsCommandDto(), subcategoryId, subcategoryImageSize);
            // A missing payload becomes an empty list, and subcategories without products are
            // dropped.
            var subcategories = (from s in subcategoriesResult.Item2?.SubCategories ?? new List<DalvoZo.Core.ApiClient.Dtos.Categories.SubCategoryModelDto>() where s.NumberOfProducts > 0 select s).ToList();

            // Tile width uses the configured left margin and six gaps of 16 (20 on tablets), which
            // fits 3.5 tiles on phones or 6.5 on tablets.
            SubcategoryFrameWidth = Device.Idiom == TargetIdiom.Tablet ? (Device.Info.ScaledScreenSize.Width - Defaults.SubcategoriesCollectionLeftMargin - 20 * 6) / 6.5 : (Device.Info.ScaledScreenSize.Width - Defaults.SubcategoriesCollectionLeftMargin - 16 * 6) / 3.5;
            // After mapping, only subcategories whose image URL number from NumbersOnlyHelper
            // equals subcategoryImageSize are kept.
            Subcategories = new ObservableRangeCollection<DalvoZo.Core.Models.Categories.SubcategorySimpleModel>(App.Mapper.Map<List<DalvoZo.Core.Models.Categories.SubcategorySimpleModel>>(subcategories).Where(s => NumbersOnlyHelper.OnlyNumbers(s.ImageUrl) == subcategoryImageSize));
            // An empty strip gets height 0, and the margin below pulls the content up so no gap is
            // left.
            SubcategoriesCollectionHeight = Subcategories.Count > 0 ? Device.Idiom == TargetIdiom.Tablet ? 140 : 110 : 0;
            SubcategoriesCollectionMargin = Subcategories.Count > 0 ? Device.Idiom == TargetIdiom.Tablet ? new Thickness(0, -8, 0, 0) : new Thickness(0, -20.5, 0, 0) : new Thickness(0, -18, 0, 0);
        }

        /// <summary>
        /// Main product reload for page 1. Every call replaces Products rather than appending to
        /// it.
        /// </summary>
        private async Task FetchProductsAsync(CatalogProductsCommandDto catalogProductsCommandDto, int subcategoryId, int manufacturerId)
        {
            try
            {
                // Paging restarts at page 1 on every reload.
                currentPageNumber = 1;

                if (string.IsNullOrEmpty(SearchKeyword))
                {
                    // Filter options are fetched on first use and again after entering a
                    // subcategory, and the flag is consumed here.
                    if (filterGroupModel == null || enteredSubcategory)
                    {
                        enteredSubcategory = false;
                        await LoadAjaxFilterOptionsAsync(subcategoryId, manufacturerId);
                    }

                    // The landing-page branch runs only after the filter options marked the
                    // category as a landing page.
                    if (IsLandingPage)
                    {
                        // Landing pages hide the navigation bar.
                        MainPagesContainerPage.SetNavigationBarVisibility(false);

                        if (IsCounterEnabled)
                        {
                            if (!IsFiltersChanged)
                            {
                                // The countdown equals the target time parsed from the category
                                // meta keywords with the invariant culture, minus the server time
                                // converted to local time. For example, a target 90 seconds after
                                // the server time starts the counter at 1:30.
                                CounterRemainingTime = DateTime.Parse(filterGroupModel?.CategoryDetails.MetaKeywords, CultureInfo.InvariantCulture).Subtract(filterGroupModel?.CategoryDetails.CurrentServerTime.ToLocalTime() ?? DateTime.Now);
                            }

                            // A target that has already passed hides the counter.
                            if (CounterRemainingTime < TimeSpan.Zero) { IsCounterEnabled = false; }

                            // One timer at a time ticks once per second. A filter reload only
                            // resets IsFiltersChanged and leaves the running timer alone.
                            if (!IsFiltersChanged && !isCounterTimerRunning)
                            {
                                isCounterTimerRunning = true;
                                Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                                {
                                    CounterRemainingTime = CounterRemainingTime.Subtract(new TimeSpan(0, 0, 1));

                                    // Returning true keeps the timer running; once the counter
                                    // drops below zero, the timer returns false to stop itself and
                                    // clears both flags.
                                    if (CounterRemainingTime >= TimeSpan.Zero) { return true; }

                                    IsCounterEnabled = false;
                                    isCounterTimerRunning = false;

                                    return false;
                                });
                            }
                            else
                            {
                                IsFiltersChanged = false;
                            }
                        }

                        // The background image comes from the last HTML widget in the landing-page
                        // zone for this category.
                        var containerCenterWidgetResponse = await sevenSpikesService.GetHtmlByWidgetZoneAsync(PublicWidgetZones.LandingPage, 0, CurrentCategoryId, 0, 0);
                        var htmlContainerCenter = containerCenterWidgetResponse?.HtmlWidgets.LastOrDefault()?.HtmlContent;

                        if (htmlContainerCenter != null)
                        {
                            // Skips the 5 characters of src=" to reach the URL: for <img
                            // src="img/bg.jpg"> this leaves img/bg.jpg"> here.
                            var landingPageImageSrc = htmlContainerCenter.Substring(htmlContainerCenter.IndexOf("src=\"", StringComparison.InvariantCulture) + 5);
                            // Cuts at the closing quote, which leaves img/bg.jpg in the example.
                            var landingPageImageUrl = landingPageImageSrc.Substring(0, landingPageImageSrc.IndexOf('\"')).Trim();
                            // A relative path is resolved against the API base URL, and an
                            // absolute one is kept as it is.
                            LandingPageBackground = new Uri(new Uri(ApiDefaults.BaseApiUrl), landingPageImageUrl).ToString();
                        }

                        var logoWidgetResponse = await sevenSpikesService.GetHtmlByWidgetZoneAsync(PublicWidgetZones.LogoLandingPage, 0, CurrentCategoryId, 0, 0);
                        // The logo comes from the first widget in the logo zone and is extracted
                        // the same way as the background.
                        var logoHtml = logoWidgetResponse?.HtmlWidgets.FirstOrDefault()?.HtmlContent;

                        if (logoHtml != null)
                        {
                            var landingPageLogoSrc = logoHtml.Substring(logoHtml.IndexOf("src=\"", StringComparison.InvariantCulture) + 5);
                            var landingPageLogoUrl = landingPageLogoSrc.Substring(0, landingPageLogoSrc.IndexOf('\"')).Trim();
                            LandingPageLogo = new Uri(new Uri(ApiDefaults.BaseApiUrl), landingPageLogoUrl).ToString();
                        }

                        // Landing-page colors are read from CSS custom properties in the category
                        // description, each ending at the next semicolon.
                        if (filterGroupModel != null)
                        {
                            var categoryTemplateCssClasses = filterGroupModel.CategoryDetails.Description;

                            var indexMainColor = categoryTemplateCssClasses.IndexOf("--main-color:", StringComparison.InvariantCulture);

                            if (indexMainColor > 0)
                            {
                                // The offset is one more than the marker's length, so the
                                // character right after the colon is skipped too. For example,
                                // "--main-color: #123456;" leaves "#123456;" here.
                                var mainColorSrc = categoryTemplateCssClasses.Substring(indexMainColor + 14);
                                var indexEndOfMainColor = mainColorSrc.IndexOf(';', StringComparison.InvariantCulture);
                                // Text up to the semicolon is trimmed and parsed as a hex color.
                                // The other four properties below follow the same pattern with
                                // their own marker lengths plus one.
                                MainColor = Color.FromHex(mainColorSrc.Substring(0, indexEndOfMainColor).Trim());
                            }

                            var indexSecondColor = categoryTemplateCssClasses.IndexOf("--second-color:", StringComparison.InvariantCulture);

                            if (indexSecondColor > 0)
                            {
                                var secondColorSrc = categoryTemplateCssClasses.Substring(indexSecondColor + 16);
                                var indexEndOfSecondColor = secondColorSrc.IndexOf(';', StringComparison.InvariantCulture);
                                SecondColor = Color.FromHex(secondColorSrc.Substring(0, indexEndOfSecondColor).Trim());
                            }

                            var indexFontColor = categoryTemplateCssClasses.IndexOf("--font-color:", StringComparison.InvariantCulture);

                            if (indexFontColor > 0)
                            {
                                var fontColorSrc = categoryTemplateCssClasses.Substring(indexFontColor + 14);
                                var indexEndOfFontColor = fontColorSrc.IndexOf(';', StringComparison.InvariantCulture);
                                FontColor = Color.FromHex(fontColorSrc.Substring(0, indexEndOfFontColor).Trim());
                            }

                            var indexBorderColor = categoryTemplateCssClasses.IndexOf("--border-color:", StringComparison.InvariantCulture);

                            if (indexBorderColor > 0)
                            {
                                var borderColorSrc = categoryTemplateCssClasses.Substring(indexBorderColor + 16);
                                var indexEndOfBorderColor = borderColorSrc.IndexOf(';', StringComparison.InvariantCulture);
                                BorderColor = Color.FromHex(borderColorSrc.Substring(0, indexEndOfBorderColor).Trim());
                            }

                            var indexSecondFontColor = categoryTemplateCssClasses.IndexOf("--second-font-color:", StringComparison.InvariantCulture);

                            if (indexSecondFontColor > 0)
                            {
                                var secondFontColorSrc = categoryTemplateCssClasses.Substring(indexSecondFontColor + 21);
                                var indexEndOfSecondFontColor = secondFontColorSrc.IndexOf(';', StringComparison.InvariantCulture);
                                SecondFontColor = Color.FromHex(secondFontColorSrc.Substring(0, indexEndOfSecondFontColor).Trim());
                            }
                        }
                    }

                    // The reload flag replaces the list instead of appending to it.
                    await FetchProductsByFiltersAsync(catalogProductsCommandDto, subcategoryId, manufacturerId, true);
                }
                else
                {
                    // With a search keyword, the filter options and landing-page handling are
                    // skipped entirely.
                    await FetchProductsByKeywordsAsync(catalogProductsCommandDto, true);
                }
            }
            catch
            {
                // Any error in this flow hides the shimmer and shows the generic toast.
                IsVisibleShimmer = false;
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Requests one page of products using the current filter options, then either replaces or
        /// extends the list.
        /// </summary>
        private async Task FetchProductsByFiltersAsync(CatalogProductsCommandDto catalogProductsCommandDto, int subcategoryId, int manufacturerId, bool reloadProductList = false)
        {
            try
            {
                var searchResult = await catalogApiService.GetProductsByFiltersAsync(catalogProductsCommandDto, ProductImageSize, subcategoryId, manufacturerId, filterGroupModel);
                // totalPageNumber drives LoadMoreProductsAsync; a missing payload sets it to 0, so
                // no further pages are requested.
                totalPageNumber = searchResult.Item2?.TotalPages ?? 0;
                var prods = App.Mapper.Map<List<DalvoZo.Core.Models.Products.ProductSimpleModel>>(searchResult.Item2?.Products);

                // A null list is created even when appending, because the first page can arrive
                // through this path.
                if (reloadProductList || Products == null)
                {
                    Products = new ObservableRangeCollection<DalvoZo.Core.Models.Products.ProductSimpleModel>(prods);
                }
                else
                {
                    // Appends the whole page to the list in one call.
                    Products.AddRange(prods, NotifyCollectionChangedAction.Add);
                }

                IsVisibleShimmer = false;

                // The picker is rebuilt from the product response only once, and only when the
                // filter options enabled ordering.
                if (EnableOrderBy && refreshProductsBasedOnOrderBy)
                {
                    // Sort options whose value is "15" are left out of the picker.
                    var orderByItems = (from sortOption in searchResult.Item2?.AvailableSortOptions where sortOption.Value != "15" select new
                                        DalvoZo.Core.Models.SpecificationAtributes.SelectListItem
                                        {
                                            Text = sortOption.Text,
                                            Value = sortOption.Value,
                                            Selected = sortOption.Selected
                                        }).ToList();

                    OrderByPickerItems = new ObservableRangeCollection<DalvoZo.Core.Models.SpecificationAtributes.SelectListItem>(orderByItems);
                    // Selecting the option marked as selected also updates the shared OrderBy
                    // through the setter; if none is marked, the previous choice stays.
                    SelectedOrderMethod = OrderByPickerItems.FirstOrDefault(o => o.Selected);

                    // Later pages and reloads keep the existing picker items.
                    refreshProductsBasedOnOrderBy = false;
                }
            }
            catch
            {
                IsVisibleShimmer = false;
            }
        }

        /// <summary>
        /// Keyword search counterpart of FetchProductsByFiltersAsync; it sends the request's paging
        /// and ordering plus the list image size.
        /// </summary>
        private async Task FetchProductsByKeywordsAsync(CatalogProductsCommandDto catalogProductsCommandDto, bool reloadProductList = false)
        {
            try
            {
                var searchResult = await catalogApiService.SearchProductsAsync(new DalvoZo.Core.ApiClient.Dtos.Categories.SearchRequest { Keyword = SearchKeyword, PageNumber = catalogProductsCommandDto.PageNumber, PageSize = catalogProductsCommandDto.PageSize, OrderBy = catalogProductsCommandDto.OrderBy, ImageSize = ProductImageSize });
                totalPageNumber = searchResult.Item2?.TotalPages ?? 0;
                var prods = App.Mapper.Map<List<DalvoZo.Core.Models.Products.ProductSimpleModel>>(searchResult.Item2?.Products);

                // Without reload, the page is appended to the existing Products collection.
                if (reloadProductList)
                {
                    Products = new ObservableRangeCollection<DalvoZo.Core.Models.Products.ProductSimpleModel>(prods);
                }
                else
                {
                    Products.AddRange(prods, NotifyCollectionChangedAction.Add);
                }

                IsVisibleShimmer = false;

                // Unlike the filter path, the picker is rebuilt on every search page, again
                // leaving out the option whose value is "15".
                var orderByItems = (from sortOption in searchResult.Item2?.AvailableSortOptions where sortOption.Value != "15" select new DalvoZo.Core.Models.SpecificationAtributes.SelectListItem
                                    {
                                        Text = sortOption.Text,
                                        Value = sortOption.Value,
                                        Selected = sortOption.Selected
                                    }).ToList();

                OrderByPickerItems = new ObservableRangeCollection<DalvoZo.Core.Models.SpecificationAtributes.SelectListItem>(orderByItems);
                // The selection follows the order the server reports as current, by matching the
                // option value.
                SelectedOrderMethod = OrderByPickerItems.FirstOrDefault(o => o.Value == searchResult.Item2?.CurrentOrderByJson);
            }
            catch
            {
                IsVisibleShimmer = false;
            }
        }

        /// <summary>
        /// Loads filter options for the left-column zone and decides between landing-page mode and
        /// a normal list with ordering.
        /// </summary>
        private async Task LoadAjaxFilterOptionsAsync(int subcategoryId, int manufacturerId)
        {
            var ajaxFilterResult = await sevenSpikesApiService.GetFilterOptionsAsync(PublicWidgetZones.LeftSideColumnBefore, subcategoryId, manufacturerId, 0);
            HttpStatusCode statusCode = ajaxFilterResult.Item1;
            var ajaxFilterDto = ajaxFilterResult.Item2;

            // Only an OK response replaces filterGroupModel; on any other status the previous
            // model stays in use.
            if (statusCode == HttpStatusCode.OK)
            {
                filterGroupModel = App.Mapper.Map<DalvoZo.Core.Models.SevenSpikes.FilterGroupModel>(ajaxFilterDto);
            }

            // A template name containing "LandingPage" switches on landing-page mode: dark status
            // bar content, no ordering, and the sort-option step is skipped.
            if (filterGroupModel?.CategoryDetails != null && filterGroupModel.CategoryDetails.CategoryTemplateName.Contains("LandingPage"))
            {
                statusBarService.SetStatusBarTheme(StatusBarStyle.DarkContent);

                IsLandingPage = true;
                EnableOrderBy = false;
                // The counter is shown unless the template name contains "No Counter".
                IsCounterEnabled = !filterGroupModel.CategoryDetails.CategoryTemplateName.Contains("No Counter");
                // Filters are offered only when the template name contains "With Sidebar".
                FiltersEnabled = filterGroupModel.CategoryDetails.CategoryTemplateName.Contains("With Sidebar");
                return;
            }

            // Ordering is enabled only when the response includes sort options; they fill the
            // picker and preselect the option marked as selected.
            if (ajaxFilterDto?.CatalogProductsModel?.AvailableSortOptions != null)
            {
                EnableOrderBy = true;
                var items = (from orderByOption in ajaxFilterDto.CatalogProductsModel.AvailableSortOptions select new
                             DalvoZo.Core.Models.SpecificationAtributes.SelectListItem
                             {
                                 Text = orderByOption.Text,
                                 Value = orderByOption.Value,
                                 Selected = orderByOption.Selected
                             }).ToList();

                OrderByPickerItems = new ObservableRangeCollection<DalvoZo.Core.Models.SpecificationAtributes.SelectListItem>(items);
                SelectedOrderMethod = OrderByPickerItems.FirstOrDefault(o => o.Selected);
            }
            else
            {
                // With no sort options, the picker is hidden. FetchProductsByFiltersAsync then
                // also skips its own picker rebuild.
                EnableOrderBy = false;
            }
        }
    }
}
