/*
 * Bindable item for a search autocomplete list: every property stores its value in a private field
 * and then calls OnPropertyChanged with its own name, so a bound view refreshes when any value is
 * set. The setters do no equality check, so assigning the same value again still raises a
 * notification. Besides the term, id, suggestion text, search URL and picture URL, the item
 * carries an entity type and name plus flags for header rows, showing the term, and showing a link
 * to the result search.
 */
namespace DalvoZo.Core.Models.Search
{
    public sealed class SearchAutocompleteItemModel : SimpleModel
    {
        public SearchAutocompleteItemModel()
        {

        }

        #region Properties

        /// <summary>
        /// Each backing field is written only by its own property; setting a field directly would
        /// skip the notification.
        /// </summary>
        private string term;
        public string Term
        {
            get => term;
            set
            {
                term = value;
                OnPropertyChanged(nameof(Term));
            }
        }

        private int id;
        public int Id
        {
            get => id;
            set
            {
                id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        private string suggestionText;
        public string SuggestionText
        {
            get => suggestionText;
            set
            {
                suggestionText = value;
                OnPropertyChanged(nameof(SuggestionText));
            }
        }

        private string searchUrl;
        public string SearchUrl
        {
            get => searchUrl;
            set
            {
                searchUrl = value;
                OnPropertyChanged(nameof(SearchUrl));
            }
        }

        private string productPictureUrl;
        public string ProductPictureUrl
        {
            get => productPictureUrl;
            set
            {
                productPictureUrl = value;
                OnPropertyChanged(nameof(ProductPictureUrl));
            }
        }

        private string entityType;
        public string EntityType
        {
            get => entityType;
            set
            {
                entityType = value;
                OnPropertyChanged(nameof(EntityType));
            }
        }

        private string entityName;
        public string EntityName
        {
            get => entityName;
            set
            {
                entityName = value;
                OnPropertyChanged(nameof(EntityName));
            }
        }

        private bool isHeader;
        public bool IsHeader
        {
            get => isHeader;
            set
            {
                isHeader = value;
                OnPropertyChanged(nameof(IsHeader));
            }
        }

        private bool showSearchTerm;
        public bool ShowSearchTerm
        {
            get => showSearchTerm;
            set
            {
                showSearchTerm = value;
                OnPropertyChanged(nameof(ShowSearchTerm));
            }
        }

        /// <summary>
        /// Shares its meaning by name with Showlinktoresultsearch on SearchTermAutoCompleteModel,
        /// but nothing here copies one into the other.
        /// </summary>
        private bool showLinkToResultSearch;
        public bool ShowLinkToResultSearch
        {
            get => showLinkToResultSearch;
            set
            {
                showLinkToResultSearch = value;
                OnPropertyChanged(nameof(ShowLinkToResultSearch));
            }
        }
        #endregion
    }
}
