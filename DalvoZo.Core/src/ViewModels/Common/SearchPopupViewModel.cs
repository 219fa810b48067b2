/*
 * Drives a search popup that turns typed text into catalog autocomplete suggestions and navigates
 * from them. Text of three or more characters fetches suggestions from the catalog API and
 * replaces the Suggestions collection wholesale; shorter text empties it. Choosing a suggestion
 * either copies its term into the box or opens a product, category or manufacturer page by its
 * entity type. Completing a search records a tracking event and opens a product list for the typed
 * terms. After each navigation the popup is closed only if the popup stack is non-empty.
 */
using DalvoZo.Core.ApiClient.Domain.Tracking;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Services.Catalog;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Search;
using DalvoZo.Core.Services.Tracking;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Common
{
    public sealed class SearchPopupViewModel : BaseViewModel
    {
        private readonly ICatalogApiService catalogApiService;
        private readonly IFacebookConversionsService facebookConversionsService;
        private string searchTerms;
        private ObservableRangeCollection<SearchAutocompleteItemModel> suggestions;

        public SearchPopupViewModel(ICatalogApiService catalogApiService, IFacebookConversionsService facebookConversionsService)
            : base(true)
        {
            this.catalogApiService = catalogApiService;
            this.facebookConversionsService = facebookConversionsService;
            Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
        }

        /// <summary>
        /// Set while a selected item is navigating, so further taps on items return at once instead
        /// of pushing a second page.
        /// </summary>
        private bool IsBusyPopup { get; set; }

        public string SearchTerms
        {
            get => searchTerms;
            set
            {
                searchTerms = value;
                OnPropertyChanged(nameof(SearchTerms));
            }
        }

        public ObservableRangeCollection<SearchAutocompleteItemModel> Suggestions
        {
            get => suggestions;
            set
            {
                suggestions = value;
                OnPropertyChanged(nameof(Suggestions));
            }
        }

        /// <summary>
        /// Each read of a command property builds a new AsyncCommand around the matching private
        /// method.
        /// </summary>
        public IAsyncCommand CloseCommand => new AsyncCommand(ClosePressedAsync);

        public IAsyncCommand<SearchAutocompleteItemModel> SearchItemCommand => new AsyncCommand<SearchAutocompleteItemModel>(SearchItemPressedAsync);

        public IAsyncCommand SearchTextChangedCommand => new AsyncCommand(SearchTextChangedAsync);

        public IAsyncCommand<SearchAutocompleteItemModel> SearchSuggestionCommand => new AsyncCommand<SearchAutocompleteItemModel>(SearchSuggestionPressedAsync);

        public IAsyncCommand ClearSearchCommand => new AsyncCommand(ClearSearchPressedAsync);

        public IAsyncCommand SearchCompletedCommand => new AsyncCommand(SearchCompletedAsync);

        #region Command methods

        /// <summary>
        /// Pops only when the popup stack holds something, so no pop is requested when no popup is
        /// shown.
        /// </summary>
        private static async Task ClosePressedAsync()
        {
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await MainPagesContainerPage.PopPopupAsync(true);
            }
        }

        private async Task SearchItemPressedAsync(SearchAutocompleteItemModel searchAutocompleteItem)
        {
            if (IsBusyPopup || searchAutocompleteItem == null)
            {
                return;
            }

            IsBusyPopup = true;

            // Clears the terms when they match the chosen entity's name ignoring case, e.g. typing
            // "apple" and choosing category "Apple" passes an empty string on to ProductsPage;
            // otherwise the typed text is passed along with the entity.
            SearchTerms = string.Compare(SearchTerms, searchAutocompleteItem.EntityName, StringComparison.InvariantCultureIgnoreCase) == 0
                ? string.Empty
                : SearchTerms;
            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;

            // An entity type other than these three pushes no page, but the popup is still closed
            // and the busy flag reset.
            switch (searchAutocompleteItem.EntityType)
            {
                case "Product":
                    await MainPagesContainerPage.PushAsync(new ProductDetailsPage(searchAutocompleteItem.Id), true);
                    break;
                case "Category":
                    // The category id goes in the first id argument with zero in the second; the
                    // manufacturer case swaps them.
                    await MainPagesContainerPage.PushAsync(new ProductsPage(searchAutocompleteItem.Id, 0, SearchTerms, searchAutocompleteItem.EntityName, false), true);
                    break;
                case "Manufacturer":
                    await MainPagesContainerPage.PushAsync(new ProductsPage(0, searchAutocompleteItem.Id, SearchTerms, searchAutocompleteItem.EntityName, false), true);
                    break;
            }

            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await MainPagesContainerPage.PopPopupAsync(true);
            }

            // Reset only after the push and popup close have been awaited, so taps during
            // navigation are ignored.
            IsBusyPopup = false;
        }

        private async Task SearchTextChangedAsync()
        {
            // Fewer than three characters skips the API: "ab" empties the suggestions, "abc"
            // fetches them.
            if (SearchTerms.Length < 3)
            {
                Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
                return;
            }

            // The fetch catches its own exceptions, so IsBusy is reset once it returns.
            IsBusy = true;
            await FetchAutocompleteSuggestionsAsync(SearchTerms);
            IsBusy = false;
        }

        private Task SearchSuggestionPressedAsync(SearchAutocompleteItemModel searchAutocompleteItem)
        {
            if (searchAutocompleteItem == null)
            {
                return Task.CompletedTask;
            }

            // Only fills the search box with the suggestion's term; it neither fetches nor
            // navigates.
            SearchTerms = searchAutocompleteItem.Term;
            return Task.CompletedTask;
        }

        private Task ClearSearchPressedAsync()
        {
            // Returns early on empty text, so no change notifications are raised.
            if (string.IsNullOrEmpty(SearchTerms))
            {
                return Task.CompletedTask;
            }

            SearchTerms = string.Empty;
            Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
            return Task.CompletedTask;
        }

        private async Task SearchCompletedAsync()
        {
            // The tracking call is awaited before navigation; ids of zero and a null name give a
            // product list driven only by the terms.
            await facebookConversionsService.TrackEventAsync(ApiConversionsEventType.SearchEvent, SearchTerms);
            await MainPagesContainerPage.PushAsync(new ProductsPage(0, 0, SearchTerms, null, false), true);

            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await MainPagesContainerPage.PopPopupAsync(true);
            }
        }

        #endregion

        #region Private methods

        private async Task FetchAutocompleteSuggestionsAsync(string terms)
        {
            try
            {
                // Only the second tuple item, the suggestion list, is used; the zero argument is
                // passed unchanged.
                List<AutocompleteItemModelDto> autocompleteItems = (await catalogApiService.GetSearchAutocompleteSuggestionsAsync(terms, 0)).Item2;
                // A null or empty result assigns a fresh empty collection, so stale suggestions
                // from an earlier fetch disappear.
                if (autocompleteItems == null || autocompleteItems.Count <= 0)
                {
                    Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>();
                    return;
                }

                // A null mapping result falls back to an empty list; assigning a new collection
                // through the setter raises the change notification.
                IList<SearchAutocompleteItemModel> suggestionModels = App.Mapper.Map<IList<SearchAutocompleteItemModel>>(autocompleteItems)
                    ?? new List<SearchAutocompleteItemModel>();
                Suggestions = new ObservableRangeCollection<SearchAutocompleteItemModel>(suggestionModels);
            }
            catch (Exception ex)
            {
                // A CustomException shows its own message, any other exception a generic one; in
                // both cases the current suggestions are left as they were.
                if (ex is CustomException customException)
                {
                    ToastNotificationService.ShortAlert(customException.Message);
                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        #endregion
    }
}
