/*
 * Drives the search page: a grid of home-page categories loaded at start, live autocomplete while
 * the user types, and navigation to product lists or product details. Typing runs
 * SearchTextChangedCommand, which clears Suggestions below three characters and otherwise fetches
 * suggestions and maps them to models. Choosing an autocomplete item or completing a search pushes
 * a page through MainPagesContainerPage and then empties Suggestions. Image sizes for both API
 * requests are computed once in the constructor from the screen width and scaling factor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Domain.Tracking;
using DalvoZo.Core.ApiClient.Services.Catalog;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Search;
using DalvoZo.Core.Services.Tracking;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Products
{
    public sealed class SearchProductsPageViewModel : BaseViewModel
    {
        private readonly ICatalogApiService catalogApiService;
        private readonly IFacebookConversionsService facebookConversionsService;
        
        private string searchTerms;
        private double categoryImageFrameWidth;
        private ObservableRangeCollection<SearchAutocompleteItemModel> suggestions;
        
        public SearchProductsPageViewModel(ICatalogApiService catalogApiService,
           IFacebookConversionsService facebookConversionsService) : base(hasNoInternetContent: true)
        {
            this.catalogApiService = catalogApiService;
            this.facebookConversionsService = facebookConversionsService;
            
            Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
            Categories = new ObservableRangeCollection<CategoryModel>();
            
            // Tablets divide the width left after subtracting 100 units by five, and phones divide
            // the width left after subtracting 80 by three. For example, a phone 400 units wide
            // gets (400 - 80) / 3 ≈ 106.67.
            CategoryImageFrameWidth = Device.Idiom.Equals(TargetIdiom.Tablet)
                ? (Device.Info.ScaledScreenSize.Width - 100) / 5
                : (Device.Info.ScaledScreenSize.Width - 80) / 3;
            
            // Converts units to pixels for the image request, rounding to the nearest integer.
            // With a frame width of 106.67 and a scaling factor of 3, the result is 320.
            // Autocomplete images are a fixed 48 units, which gives 144 pixels at the same factor.
            CategoryImageSize = Convert.ToInt32((CategoryImageFrameWidth) * Device.Info.ScalingFactor);
            AutocompleteSuggestionsImageSize = Convert.ToInt32(48 * Device.Info.ScalingFactor);
        }
        private int AutocompleteSuggestionsImageSize { get; }
        private int CategoryImageSize { get; }
        /// <summary>
        /// Filled in place by AddRange rather than replaced, so the auto-property setter raising no
        /// notification does not hide the new items.
        /// </summary>
        public ObservableRangeCollection<CategoryModel> Categories { get; set; }
        public ObservableRangeCollection<SearchAutocompleteItemModel> Suggestions
        {
            get => suggestions;
            set
            {
                suggestions = value;
                OnPropertyChanged();
            }
        }
        public double CategoryImageFrameWidth
        {
            get => categoryImageFrameWidth;
            private set
            {
                categoryImageFrameWidth = value; 
                OnPropertyChanged();
            }
        }
        public string SearchTerms
        {
            get => searchTerms;
            set
            {
                searchTerms = value; 
                OnPropertyChanged();
            }
        }
        
        public IAsyncCommand SideMenuCommand
        {
            get => new AsyncCommand(SideMenuPressedAsync);
        }
        public IAsyncCommand<CategoryModel> CategoryCommand
        {
            get => new AsyncCommand<CategoryModel>(CategoryPressedAsync);
        }
        
        public IAsyncCommand<SearchAutocompleteItemModel> SearchItemCommand
        {
            get => new AsyncCommand<SearchAutocompleteItemModel>(SearchItemPressedAsync);
        }
        public IAsyncCommand SearchTextChangedCommand
        {
            get => new AsyncCommand(SearchTextChangedAsync);
        }
        public IAsyncCommand<SearchAutocompleteItemModel> SearchSuggestionCommand
        {
            get => new AsyncCommand<SearchAutocompleteItemModel>(SearchSuggestionPressedAsync);
        }
        public IAsyncCommand ClearSearchCommand
        {
            get => new AsyncCommand(ClearSearchPressedAsync);
        }
        public IAsyncCommand SearchCompletedCommand
        {
            get => new AsyncCommand(SearchCompletedAsync);
        }
        
        public override async Task InitializeAsync()
        {
            // Base initialization and the category fetch run concurrently.
            await Task.WhenAll(new List<Task> { base.InitializeAsync(), FetchCategoriesAsync() });
        }
        
        private static Task SideMenuPressedAsync()
        {
            // The flyout opens only when the navigation stack holds exactly one page. A null stack
            // also fails the pattern, so the method returns without opening it.
            if(MainPagesContainerPage.MainNavigation.NavigationStack is not { Count: 1 })
                return Task.CompletedTask;
            MainPagesContainerPage.FlyoutPage.IsPresented = true;
            return Task.CompletedTask;
        }
        private static async Task CategoryPressedAsync(CategoryModel category)
        {
            if (category is null)
                return;
            await MainPagesContainerPage.PushAsync(
                new ProductsPage(category.Id, 0, null, category.Name, isVisibleShimmer:false), animated: true);
        }
        
        private async Task SearchItemPressedAsync(SearchAutocompleteItemModel searchAutocompleteItem)
        {
            if (searchAutocompleteItem is null)
                return;
            
            // If the typed text equals the chosen item's name, ignoring case under the invariant
            // culture, the terms are cleared before navigating. For example, "laptop" typed and
            // "Laptop" chosen sends an empty search string to the pushed page, while other text is
            // passed on unchanged.
            SearchTerms = String.Compare(SearchTerms, searchAutocompleteItem.EntityName,
                StringComparison.InvariantCultureIgnoreCase) == 0 ? String.Empty : SearchTerms;
            // Only these three entity types navigate. Any other type returns without touching
            // SearchTerms or Suggestions beyond the comparison above.
            switch (searchAutocompleteItem.EntityType)
            {
                case "Product":
                    await MainPagesContainerPage.PushAsync(
                        new ProductDetailsPage(searchAutocompleteItem.Id), animated: true);
                    // Returning here skips the reset at the end, so after opening a product the
                    // search box and suggestion list stay as they were.
                    return;
                case "Category":
                    // A category item filters by its Id with manufacturer 0; the manufacturer case
                    // below does the reverse, with category 0.
                    await MainPagesContainerPage.PushAsync(new ProductsPage(searchAutocompleteItem.Id,
                        manufacturerId: 0, SearchTerms, searchAutocompleteItem.EntityName, isVisibleShimmer: false), animated: true);
                    break;
                case "Manufacturer":
                    await MainPagesContainerPage.PushAsync(new ProductsPage(categoryId:0, 
                        searchAutocompleteItem.Id, SearchTerms, searchAutocompleteItem.EntityName, isVisibleShimmer: false), animated: true);
                    break;
                default:
                    return;
            }
            // Reached only after category or manufacturer navigation. It puts the item's Term in
            // the search box and empties the list.
            SearchTerms = searchAutocompleteItem.Term;
            Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
        }
        
        private async Task SearchTextChangedAsync()
        {
            // Fewer than three characters clears the list without calling the API: "ab" clears it,
            // while "abc" fetches suggestions.
            if (SearchTerms?.Length < 3)
            {
                Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
                return;
            }
            // FetchAutocompleteSuggestionsAsync catches its own exceptions, so IsBusy is reset
            // after a failed fetch too.
            IsBusy = true;
            await FetchAutocompleteSuggestionsAsync(SearchTerms);
            IsBusy = false;
        }
        
        private Task SearchSuggestionPressedAsync(SearchAutocompleteItemModel searchAutocompleteItem)
        {
            if (searchAutocompleteItem is null)
                return Task.CompletedTask;
            // Copies the suggestion's term into the search box without navigating.
            SearchTerms = searchAutocompleteItem.Term;
            return Task.CompletedTask;
        }
        
        private Task ClearSearchPressedAsync()
        {
            // When the box is already empty nothing changes, including the current Suggestions.
            if (String.IsNullOrEmpty(SearchTerms))
                return Task.CompletedTask;
            SearchTerms = String.Empty;
            Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
            return Task.CompletedTask;
        }
        
        private async Task SearchCompletedAsync()
        {
            // The search event is tracked with the raw terms before navigation and before the
            // terms are cleared.
            await facebookConversionsService.TrackEventAsync(ApiConversionsEventType.SearchEvent, SearchTerms);
            // Category 0 and manufacturer 0 with the terms gives a plain text search.
            await MainPagesContainerPage.PushAsync(new ProductsPage(0, 0, SearchTerms, null, isVisibleShimmer:false), animated: true);
            SearchTerms = String.Empty;
            Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
        }
        
        private async Task FetchAutocompleteSuggestionsAsync(string terms)
        {
            try
            {
                // The status code is discarded; a null or empty body just clears the list.
                var (_, suggestions) = await catalogApiService.GetSearchAutocompleteSuggestionsAsync(terms, AutocompleteSuggestionsImageSize);
                if(suggestions is not { Count: > 0 })
                {
                    Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
                    return;
                }
                // A null mapping result falls back to an empty list, so the collection is never
                // built from null.
                var mappedSuggestions = App.Mapper.Map<IList<SearchAutocompleteItemModel>>(suggestions) ?? new List<SearchAutocompleteItemModel>();
                Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>(mappedSuggestions);
            }
            catch (Exception ex)
            {
                if (ex is CustomException exception)
                    ToastNotificationService.ShortAlert(exception.Message);
                else ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }
        
        private async Task FetchCategoriesAsync()
        {
            IsVisibleShimmer = true;
            try
            {
                var (_, result) = await catalogApiService.GetAllCategoriesAsync(categoryImageSize: CategoryImageSize);
                // Returning here still runs the finally block, so the shimmer and refresh flags
                // are cleared.
                if(result == null)
                    return;
                // Only categories flagged ShowOnHomePage are kept. They are appended to the
                // existing collection in a single Add notification.
                Categories.AddRange(result.Where(category => category.ShowOnHomePage).
                    Select(category => new CategoryModel
                    {
                        Id = category.Id,
                        Name = category.Name,
                        ImageUrl = category.ImageUrl,
                    }), NotifyCollectionChangedAction.Add);
            }
            catch (Exception ex)
            {
                if (ex is CustomException exception)
                    ToastNotificationService.ShortAlert(exception.Message);
                else ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                IsRefreshing = false;
                IsVisibleShimmer = false;
            }
        }
    }
}
