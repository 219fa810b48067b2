/*
 * The view model behind the popup shown after a product is added to the cart or wishlist, with a
 * carousel of related products. The constructor sizes the carousel from the screen.
 * InitializeAsync reads the currency settings from secure storage, then runs the base
 * initialization and the related-products fetch side by side. That fetch reads ProductModel.Id, so
 * ProductModel must be set before InitializeAsync. The commands close the popup and then open a
 * product, add a related product to the cart, or switch to the tab that ShoppingCartType selects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.Services.Products;
using DalvoZo.Core.Services.SevenSpikes;
using DalvoZo.Core.Services.ShoppingCart;
using DalvoZo.Core.Views.Cart;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Products
{
    public sealed partial class ProductAddedToCartPopupPageViewModel : BaseViewModel
    {
        private readonly IProductService productService;
        private readonly ISevenSpikesService sevenSpikesService;
        private readonly IShoppingCartService shoppingCartService;

        private bool isAddToShoppingCart;
        private ProductSimpleModel productModel;
        private double jCarouselFrameWidth;
        private double jCarouselImageHeight;
        private double jCarouselCollectionHeight;
        private double relatedProductsJCarouselsHeight;
        private bool showRelatedProductsJCarousels;
        private string currency;
        private CurrencyPosition currencyPosition;
        private JCarouselModel relatedProductsJCarouselModel;
        private Color mainColor, secondColor, fontColor;

        public ProductAddedToCartPopupPageViewModel(IProductService productService, ISevenSpikesService sevenSpikesService, IShoppingCartService shoppingCartService) : base(true)
        {
            this.productService = productService;
            this.sevenSpikesService = sevenSpikesService;
            this.shoppingCartService = shoppingCartService;

            // Tablets fit about three and a half frames per row and phones about two and a half,
            // after subtracting fixed margins. For example, a phone 360 units wide gives (360 -
            // 78) / 2.5 = 112.8.
            JCarouselFrameWidth = Device.Idiom == TargetIdiom.Tablet ? (Device.Info.ScaledScreenSize.Width - 104) / 3.5 : (Device.Info.ScaledScreenSize.Width - 78) / 2.5;
            // Each size builds on the one before it. With a frame width of 112.8, the image height
            // is 132.8 and the collection height is 321.8.
            JCarouselImageHeight = JCarouselFrameWidth + 20;
            JCarouselCollectionHeight = JCarouselImageHeight + 189;
            // The backing field starts at 0, so this += works as a plain assignment. With the
            // example above it gives 321.8 + 48 = 369.8.
            RelatedProductsJCarouselsHeight += JCarouselCollectionHeight + 48;
            // This converts the image size to device pixels for the image request. For example,
            // (112.8 + 20) * 3 = 398.4, which Convert.ToInt32 rounds to 398. Halves round to the
            // even neighbour.
            JCarouselImageSize = Convert.ToInt32((JCarouselFrameWidth + (Device.Idiom == TargetIdiom.Tablet ? 28 : 20)) * Device.Info.ScalingFactor);
        }

        public ShoppingCartType ShoppingCartType { get; set; }

        /// <summary>
        /// This is passed to the carousel service as the requested image size. It is fixed when the
        /// object is built.
        /// </summary>
        private int JCarouselImageSize { get; }

        /// <summary>
        /// Holds every carousel from the last fetch, but only the first is exposed to the view,
        /// through RelatedProductsJCarouselModel.
        /// </summary>
        private ObservableRangeCollection<JCarouselModel> RelatedProductsJCarousels { get; set; }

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

        public Color MainColor
        {
            get => mainColor;
            set
            {
                mainColor = value;
                OnPropertyChanged(nameof(MainColor));
            }
        }

        public Color SecondColor
        {
            get => secondColor;
            set
            {
                secondColor = value;
                OnPropertyChanged(nameof(SecondColor));
            }
        }

        public Color FontColor
        {
            get => fontColor;
            set
            {
                fontColor = value;
                OnPropertyChanged(nameof(FontColor));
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

        public double RelatedProductsJCarouselsHeight
        {
            get => relatedProductsJCarouselsHeight;
            set
            {
                relatedProductsJCarouselsHeight = value;
                OnPropertyChanged(nameof(RelatedProductsJCarouselsHeight));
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

        public bool IsAddToShoppingCart
        {
            get => isAddToShoppingCart;
            set
            {
                isAddToShoppingCart = value;
                OnPropertyChanged(nameof(IsAddToShoppingCart));
            }
        }

        public ProductSimpleModel ProductModel
        {
            get => productModel;
            set
            {
                productModel = value;
                OnPropertyChanged(nameof(ProductModel));
            }
        }

        public JCarouselModel RelatedProductsJCarouselModel
        {
            get => relatedProductsJCarouselModel;
            private set
            {
                relatedProductsJCarouselModel = value;
                OnPropertyChanged(nameof(RelatedProductsJCarouselModel));
            }
        }

        /// <summary>
        /// Each read of these properties builds a new AsyncCommand instance over the same handler.
        /// </summary>
        public IAsyncCommand ContinueShoppingCommand => new AsyncCommand(ContinueShoppingPressedAsync);

        public IAsyncCommand<ProductSimpleModel> ProductCommand => new AsyncCommand<ProductSimpleModel>(ProductPressedAsync);

        public IAsyncCommand<ProductSimpleModel> AddToCartCommand => new AsyncCommand<ProductSimpleModel>(AddToCartPressedAsync);

        public IAsyncCommand CartCommand => new AsyncCommand(CartPressedAsync);

        public override async Task InitializeAsync()
        {
            // SecureStorage.GetAsync returns null when the key has no stored value, so Currency
            // can be null.
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);

            // Convert.ToInt32 turns a null string into 0, so a missing position falls back to the
            // enum member whose value is 0.
            CurrencyPosition = (CurrencyPosition) Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

            // The carousel fetch runs alongside base initialization, not after it.
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                FetchCarouselAsync()
            });
        }

        private static async Task ContinueShoppingPressedAsync()
        {
            // Pops only when a popup is open, so the page under the popup is never removed.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
            {
                await MainPagesContainerPage.PopPopupAsync();
            }
        }

        private static async Task ProductPressedAsync(ProductSimpleModel product)
        {
            // A null product does nothing at all, and the popup stays open.
            if (product == null) return;

            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
            {
                await MainPagesContainerPage.PopPopupAsync();
            }

            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(product.Id));
        }

        /// <summary>
        /// Adds a related product from the carousel. If the product has attributes to choose, it
        /// opens the attributes popup with this popup's colours and lets that popup add the
        /// product. Otherwise it adds the product with the details' entered quantity and shows a
        /// confirmation toast.
        /// </summary>
        private async Task AddToCartPressedAsync(ProductSimpleModel product)
        {
            if (product == null) return;

            IsBusy = true;

            try
            { 
                var productDetails = await productService.GetProductDetailsAsync(product.Id);

                // A null or empty attribute list both lead to the direct add below.
                if (productDetails.ProductAttributes != null && productDetails.ProductAttributes.Count > 0)
                {
                    await MainPagesContainerPage.PushPopupAsync(new ProductAttributesPopupPage(productDetails, productDetails.ProductAttributes,
                        ShoppingCartType.ShoppingCart, true, MainColor, SecondColor, FontColor));
                    // This return still runs the finally block, so IsBusy is cleared on this path
                    // as well.
                    return;
                }

                // The request always goes to the shopping cart, whatever this popup's own
                // ShoppingCartType is.
                await shoppingCartService.AddProductToCartAsync(product.Id, ShoppingCartType.ShoppingCart, productDetails.AddToCart.EnteredQuantity, productDetails);
                ToastNotificationService.ShortAlert("Produsul a fost adăugat în coșul de cumpărături");
                // Signals the main container that the cart contents changed, after the add has
                // succeeded.
                MainPagesContainerPage.TriggerShoppingCartItemsModified();
            }
            catch (Exception ex)
            {
                // Messages from CustomException are shown to the user in a long toast. Any other
                // failure shows only the generic message in a short toast.
                if (ex is CustomException exception)
                {
                    ToastNotificationService.LongAlert(exception.Message);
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
        /// Closes the popup, then shows the cart tab or the wishlist tab, depending on
        /// ShoppingCartType. The cart sits at detail child 2 and the wishlist at child 3. Each tab
        /// is popped to its root first when its top page is not the expected page.
        /// </summary>
        private async Task CartPressedAsync()
        {
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
            {
                await MainPagesContainerPage.PopPopupAsync();
            }

            if (ShoppingCartType == ShoppingCartType.ShoppingCart)
            {
                // If another page is stacked above the cart tab's root, this resets the tab to its
                // root page.
                if (!(((NavigationPage) (MainPagesContainerPage.ContainerPage.Detail.Children[2])).CurrentPage is ShoppingCartPage))
                {
                    await ((NavigationPage) ((MainPagesContainerPage.ContainerPage.Detail.Children[2]))).PopToRootAsync();
                }

                if (MainPagesContainerPage.CurrentNavigationBarPage != NavigationBarPage.ShoppingCart)
                {
                    MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.ShoppingCart;
                }

                // This test is always true after the line above. If the cart page is on top, its
                // scroll view is moved back to the top with animation.
                if (MainPagesContainerPage.CurrentNavigationBarPage == NavigationBarPage.ShoppingCart)
                {
                    if ((((NavigationPage)(MainPagesContainerPage.ContainerPage.Detail.Children[2])).CurrentPage as ShoppingCartPage) is { } shoppingCartPage)
                    {
                        await shoppingCartPage.ShoppingCartScrollView.ScrollToAsync(0, 0, true);
                    }
                }
                // Returns so the wishlist steps below run only for types other than the shopping
                // cart.
                return;
            }

            // Any type other than ShoppingCart takes the wishlist path.
            if (!(((NavigationPage) (MainPagesContainerPage.ContainerPage.Detail.Children[3])).CurrentPage is WishlistPage))
            {
                await ((NavigationPage) ((MainPagesContainerPage.ContainerPage.Detail.Children[3]))).PopToRootAsync();
            }

            if (MainPagesContainerPage.CurrentNavigationBarPage != NavigationBarPage.Wishlist)
            {
                MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.Wishlist;
            }
        }

        /// <summary>
        /// Fetches the related-products carousels, waits 300 ms, then publishes them to the
        /// bindings. The carousel is shown only if at least one carousel contains a product, so an
        /// empty fetch or a failed fetch hides it.
        /// </summary>
        private async Task FetchCarouselAsync()
        {
            var relatedProductsJCarousels = await FetchWidgetZoneJCarouselsAsync(PublicWidgetZones.RelatedProducts);
            await Task.Delay(300);
            RelatedProductsJCarousels = relatedProductsJCarousels;
            // When the list is empty, the model is set to null.
            RelatedProductsJCarouselModel = RelatedProductsJCarousels is { Count: > 0 } ? RelatedProductsJCarousels[0] : default;
            ShowRelatedProductsJCarousels = RelatedProductsJCarousels.Count > 0 && RelatedProductsJCarousels.SelectMany(p => p.Products).Any();
        }

        /// <summary>
        /// Shows the shimmer while loading and hides it in finally, on success and on failure
        /// alike. Any exception becomes a toast, and the method then returns an empty collection,
        /// so the caller never receives null or an exception.
        /// </summary>
        private async Task<ObservableRangeCollection<JCarouselModel>> FetchWidgetZoneJCarouselsAsync(string widgetZone)
        {
            IsVisibleShimmer = true;

            try
            {
                // Asks for a single widget zone, filtered by the current product's id, so only the
                // first result's Items are used. A null result or null Items become an empty list.
                var jCarousels = await sevenSpikesService.GetJCarouselsByWidgetZonesAsync(new List<string> { widgetZone }, ProductModel.Id, JCarouselImageSize);
                return new ObservableRangeCollection<JCarouselModel>(jCarousels?.FirstOrDefault()?.Items ?? new List<JCarouselModel>());
            }
            catch (Exception ex)
            {
                if (ex is CustomException exception)
                {
                    ToastNotificationService.LongAlert(exception.Message);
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

            return new ObservableRangeCollection<JCarouselModel>();
        }
    }
}
