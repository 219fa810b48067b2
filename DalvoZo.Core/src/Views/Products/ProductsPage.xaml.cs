/*
 * Shows a product list for a category, manufacturer, search word or the new-products listing. As
 * the list scrolls, it switches between an inline filter/order-by bar and a fixed one. The
 * constructor fills the view model and the title. OnAppearing initializes the view model and sets
 * where the fixed bar starts and sits. The scroll handler keeps the two bars in step. The status
 * bar style read on appearing is restored on disappearing. The landing page switches to dark
 * content in between.
 */
using System.Linq;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductsPage : BaseContentPage<ProductsPageViewModel>
    {
        readonly IStatusBarService statusBarService;

        StatusBarStyle oldStatusBarStyle;

        public ProductsPage(int categoryId = 0, int manufacturerId = 0, string searchWord = null, string title = null, bool newProducts = false,
            bool isVisibleShimmer = true, string category = null, string manufacturerName = null)
        {
            var viewModel = (ProductsPageViewModel)BindingContext;
            viewModel.IsNewProductsCategory = newProducts;
            viewModel.IsVisibleShimmer = isVisibleShimmer;
            // The title falls back to the category name, then the manufacturer name. With none of
            // these and a search word "shoes", the title becomes the search caption around
            // "shoes". With no search word either, Title is left unset.
            title ??= category ?? manufacturerName;
            viewModel.CurrentCategoryId = categoryId;
            viewModel.CurrentManufacturerId = manufacturerId;
            viewModel.SearchKeyword = searchWord;
            if (string.IsNullOrEmpty(title))
            {
                if (!string.IsNullOrEmpty(searchWord))
                {
                    viewModel.Title = "Căutare „" + searchWord + "”";
                }
            }
            else
            {
                viewModel.Title = title;
            }

            InitializeComponent();
            ResolveStatusBarHeight();

            statusBarService = DependencyService.Get<IStatusBarService>();
            LandingPageLogo.HeightRequest = Device.Info.ScaledScreenSize.Width / 2;
        }

        /// <summary>
        /// Moves the navigation button, the bar padding and the logo below the status bar. The
        /// logo's top margin adds the 46-unit bar height to the status bar height.
        /// </summary>
        protected override void ResolveStatusBarHeight()
        {
            AbsoluteLayout.SetLayoutBounds(NavigationButton,
                new Rectangle(0, App.StatusBarHeight, 56, 46));
            NavigationBar.Padding = new Thickness(0, App.StatusBarHeight, 0, 0);
            LandingPageLogo.Margin = new Thickness(0, 46 + App.StatusBarHeight, 0, 10);
        }

        protected override async void OnAppearing()
        {
            if (BindingContext is BaseViewModel viewModel)
            {
                // Initializes on first appearance, or on every appearance when the view model
                // allows multiple initializations.
                if (!viewModel.IsInitialized || viewModel.MultipleInitializations)
                {
                    await viewModel.InitializeAsync();
                }
            }

            oldStatusBarStyle = statusBarService.GetStatusBarTheme();

            var productsPageViewModel = (ProductsPageViewModel)BindingContext;
            var subcategories = productsPageViewModel.Subcategories;
            // A single subcategory without an image URL counts as no subcategories, the same rule
            // CollectionViewScrolled uses.
            var hasSubcategories = !(subcategories is null || subcategories.Count == 0 ||
                   (productsPageViewModel.Subcategories.Count == 1 &&
                   string.IsNullOrWhiteSpace(productsPageViewModel.Subcategories.FirstOrDefault()?.ImageUrl)));

            // This case uses a scroll threshold of 0 in CollectionViewScrolled, so when products
            // exist the fixed bar is shown right away.
            if (!hasSubcategories && !productsPageViewModel.IsLandingPage && !productsPageViewModel.IsNewProductsCategory)
            {
                var products = productsPageViewModel.Products;
                if (!(products is null) && products.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        FiltersOrderByFixedBar.IsVisible = true;
                        FiltersOrderByWhiteSpace.IsVisible = true;
                        FiltersOrderByBar.IsVisible = false;
                    });
                }
            }

            if (!productsPageViewModel.IsLandingPage)
            {
                // Off the landing page the fixed bar sits 66 units below the status bar. On the
                // landing page it sits 6 below, with a 62-unit left margin.
                AbsoluteLayout.SetLayoutBounds(FiltersOrderByFixedBar,
                    new Rectangle(0, 66 + App.StatusBarHeight, 1, 40));
            }
            else
            {
                AbsoluteLayout.SetLayoutBounds(FiltersOrderByFixedBar,
                    new Rectangle(0, 6 + App.StatusBarHeight, 1, 40));
                FiltersOrderByFixedBar.Margin = new Thickness(62, 0, 16, 0);
                statusBarService.SetStatusBarTheme(StatusBarStyle.DarkContent);
            }
        }

        protected override void OnDisappearing()
        {
            statusBarService.SetStatusBarTheme(oldStatusBarStyle);
        }

        void CollectionViewScrolled(object sender, ItemsViewScrolledEventArgs itemsViewScrolledEventArgs)
        {
            var viewModel = (ProductsPageViewModel)BindingContext;
            // With neither filters nor ordering enabled there is no bar to switch, so the handler
            // does nothing.
            if (!viewModel.FiltersEnabled && !viewModel.EnableOrderBy)
            {
                return;
            }

            var subcategories = viewModel.Subcategories;
            var hasSubcategories = !(subcategories is null || subcategories.Count == 0 ||
                  (viewModel.Subcategories.Count == 1 &&
                  string.IsNullOrWhiteSpace(viewModel.Subcategories.FirstOrDefault()?.ImageUrl)));
            // Off the landing page the threshold is 136 with subcategories and 0 without. On the
            // landing page with products, it is 82 plus the logo height, or 210 plus it when the
            // counter is enabled. A null Products list counts as non-empty here, and an empty one
            // gives 0. For example, a 180-high logo with no counter gives 262.
            double heightThreshold = !viewModel.IsLandingPage ? (hasSubcategories ? 136 : 0) : !(viewModel.Products?.Count == 0) ? (!viewModel.IsCounterEnabled ? (82 + LandingPageLogo?.Height) ?? 0 : (210 + LandingPageLogo?.Height) ?? 0) : 0;

            // The visibility checks queue a UI update only when the bar has to change, not on
            // every scroll event.
            if (itemsViewScrolledEventArgs.VerticalOffset >= heightThreshold && !FiltersOrderByFixedBar.IsVisible)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    FiltersOrderByFixedBar.IsVisible = true;
                    FiltersOrderByWhiteSpace.IsVisible = true;
                    FiltersOrderByBar.IsVisible = false;
                });
            }
            else if (itemsViewScrolledEventArgs.VerticalOffset < heightThreshold && FiltersOrderByFixedBar.IsVisible)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    FiltersOrderByBar.IsVisible = true;
                    FiltersOrderByWhiteSpace.IsVisible = false;
                    FiltersOrderByFixedBar.IsVisible = false;
                });
            }

            if (!viewModel.IsLandingPage)
            {
                return;
            }

            // Maps a 58-unit scroll window, starting 76 units before the threshold, onto 0..1. For
            // example, threshold 262 and offset 215 give (215 - 186) / 58 = 0.5, which becomes 23
            // units of left padding.
            double scrollValue = ((itemsViewScrolledEventArgs.VerticalOffset - (heightThreshold - 76)) / 58);
            if (scrollValue > 1)
            {
                scrollValue = 1;
            }
            else if (scrollValue < 0)
            {
                scrollValue = 0;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                FiltersOrderByBar.Padding = new Thickness(scrollValue * 46, 0, 0, 0);
            });
        }
    }
}
