/*
 * Clears the search text and the view model's autocomplete suggestions each time the page
 * disappears, so a later visit starts blank.
 */
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class SearchProductsPage : BaseContentPage<SearchProductsPageViewModel>
    {
        public SearchProductsPage()
        {
            InitializeComponent();

            ResolveStatusBarHeight();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            SearchEntry.Text = string.Empty;

            // The cast throws unless BindingContext is a SearchProductsPageViewModel.
            var vm = (SearchProductsPageViewModel)this.BindingContext;

            // Queued on the main thread, so it runs after OnDisappearing returns.
            Device.BeginInvokeOnMainThread(() => vm.Suggestions = new ObservableRangeCollection<Models.Search.SearchAutocompleteItemModel>());
        }
    }
}
