/*
 * Builds the search page's suggestion lists in code, one CollectionTemplate per kind. The five
 * history templates filter ViewModel.HistoricalSuggestions and go into _historicalSuggestions. The
 * category, department, search-term, brand and tag templates take the view model's suggestion
 * collections unfiltered and go into _allSuggestions. A small "x" button template removes a
 * history entry through RemoveHistoryCommand. The history popup and the search bar are positioned
 * relative to mainLayout. Each template shows EntityName or SuggestionText, passes Term as its
 * command value and reads IsHeader as its header flag.
 */
using System.Linq;
using DalvoZo.Core.Extensions;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommunityLabel = Xamarin.CommunityToolkit.UI.Views.Label;


namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class SearchProductsPage : BaseContentPage<SearchProductsPageViewModel>
    {

        #region Constructor and Destructor

        public SearchProductsPage()
        {
            InitializeComponent();



            SetHistoricalSuggestions();
            // The call order sets the order in _allSuggestions: categories, departments, search
            // terms, brands, then tags.
            SetCategorySuggestions();
            SetDepartmentSuggestions();
            SetSearchTermSuggestions();
            SetBrandSuggestions();
            SetTagSuggestions();

            // Added after the five history templates, so it comes last in _historicalSuggestions.
            _historicalSuggestions.Add(new Models.Search.SearchAutocompleteItemModel()); 

            //assign remove click event to a delete button
            _historyClearTemplate = new CollectionTemplate();
            // The click action passes the view's BindingContext to RemoveHistoryCommand, so the
            // entry the button sits on is the one removed.
            _historyClearTemplate.Children.Add(
                   new Button { Text = "x", FontSize = 10, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand ,Opacity = 0.5 ,WidthRequest = 33, HeightRequest = 33},
                 (view) => { ViewModel.RemoveHistoryCommand.Execute(view.BindingContext); }
                   );

            // The popup wraps _safeArea and shows the clear template over it. It takes input, and
            // no overlay appears on touch.
            PopupLayout historicalPop = new PopupLayout
            {
                Content =  _safeArea,
                PopupContent = _historyClearTemplate,
                InputTransparent = false,
                ShowOverlayWhenTouching = false
            };

            // Insets the popup 24 units on each side and 30 from the top of mainLayout. For
            // example, a 400 by 800 layout at (0,0) gives a 352 by 770 area at (24,30).
            historicalPop.RelativeLayout(mainLayout,
                (p, v) => v.X + 24,
                (p, v) => v.Y + 30,
                    (p, v) => v.Width - 48 , 
                    (p, v) => v.Height - 30);

            // The search bar sits at mainLayout's origin and spans its full width. No height is
            // given, so its own height is kept.
            _searchBar.RelativeLayout(mainLayout,
          (p, v) => v.X,
          (p, v) => v.Y ,
              (p, v) => v.Width);
        }
        #endregion

        #region private Methods

        //These three objects are used to bind data 
        CollectionTemplate _historyCategoryTemplate, _historyDepartmentTemplate, _historyCategorySuggestionTemplate;

        /// <summary>
        /// These fields hold the templates built below. The brand and tag suggestion templates are
        /// locals instead.
        /// </summary>
        CollectionTemplate _historyClearTemplate,_historyProductTemplate, _historyBrandTemplate, _historyDepartmentSuggestionTemplate, _historyTagTemplate, _historicalCategoryTemplate;

        /// <summary>
        /// Where is deferred, so each filter runs when its sequence is enumerated, not when the
        /// template is built here.
        /// </summary>
        private void SetHistoricalSuggestions()
        {
            _historyProductTemplate = new CollectionTemplate
            {
                TextBinding = item =>(item as Models.Search.SearchAutocompleteItemModel)?.EntityName,
                CollectionItemsSource = ViewModel.HistoricalSuggestions.Where(item =>
            {
                // Any history item with a product picture goes here, whatever its SearchType.
                // Brand, department and tag items are not filtered by picture, so one with a
                // picture appears both here and in its own list.
                return item.ProductPictureUrl.NotNullOrWhiteSpace(); 
            }),
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item=> (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };

            _historicalSuggestions.Add(_historyProductTemplate);

            _historicalCategoryTemplate = new CollectionTemplate
            {
                TextBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.EntityName,
                CollectionItemsSource = ViewModel.HistoricalSuggestions.Where(item =>
                {
                    // Categories exclude items with a picture, the exact opposite of the product
                    // filter. Each category item therefore lands in just one of the two lists.
                    return item.SearchType == Models.Search.SearchType.Categories && item.ProductPictureUrl.NullOrWhiteSpace();
                }),
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };
            _historicalSuggestions.Add(_historicalCategoryTemplate);

            _historyBrandTemplate = new CollectionTemplate
            {
                TextBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.EntityName,
                CollectionItemsSource = ViewModel.HistoricalSuggestions.Where(item =>
                {
                    return item.SearchType == Models.Search.SearchType.Brands;
                }),
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };

            _historicalSuggestions.Add(_historyBrandTemplate);



            _historyDepartmentTemplate = new CollectionTemplate
            {
                TextBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.EntityName,
                CollectionItemsSource = ViewModel.HistoricalSuggestions.Where(item =>
                {
                    return item.SearchType == Models.Search.SearchType.Departments;
                }),
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };

            _historicalSuggestions.Add(_historyDepartmentTemplate);





            _historyTagTemplate = new CollectionTemplate
            {
                TextBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.EntityName,
                CollectionItemsSource = ViewModel.HistoricalSuggestions.Where(item =>
                {
                    return item.SearchType == Models.Search.SearchType.Tags;
                }),
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };

            _historicalSuggestions.Add(_historyTagTemplate);

        }

        private void SetCategorySuggestions()
        {


            // Unlike the history templates, the source is the view model's collection itself, with
            // no filter applied.
            _historyCategoryTemplate = new CollectionTemplate
            {
                TextBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.EntityName,
                CollectionItemsSource = ViewModel.CategoriesSuggestions,
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };

            _allSuggestions.Add(_historyCategoryTemplate);
        }

        private void SetDepartmentSuggestions()
        {


            _historyDepartmentSuggestionTemplate = new CollectionTemplate
            {
                TextBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.EntityName,
                CollectionItemsSource = ViewModel.DepartmentsSuggestions,
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };

            _allSuggestions.Add(_historyDepartmentSuggestionTemplate);
        }

        private void SetSearchTermSuggestions()
        {


            // This template shows SuggestionText instead of EntityName. The command value is still
            // Term.
            _historyCategorySuggestionTemplate = new CollectionTemplate
            {
                TextBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.SuggestionText,
                CollectionItemsSource = ViewModel.Suggestions,
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };

            _allSuggestions.Add(_historyCategorySuggestionTemplate);
        }

        private void SetBrandSuggestions()
        {
            // Kept in a local, so after this method the template is reachable only through
            // _allSuggestions.
            CollectionTemplate _historyBrandSuggestionTemplate = new CollectionTemplate
            {
                TextBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.EntityName,
                CollectionItemsSource = ViewModel.BrandSuggestions,
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };

            _allSuggestions.Add(_historyBrandSuggestionTemplate);
        }
        private void SetTagSuggestions()
        {
            // Like the brand template, this one is held only by _allSuggestions once added.
            CollectionTemplate _historyTagSuggestionTemplate = new CollectionTemplate
            {
                TextBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.EntityName,
                CollectionItemsSource = ViewModel.TagsSuggestions,
                CommandBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.Term,
                IsHeaderBinding = item => (item as Models.Search.SearchAutocompleteItemModel)?.IsHeader
            };

            _allSuggestions.Add(_historyTagSuggestionTemplate);
        }
        #endregion

    }

}
