/*
 * Builds the search popup's view tree in code: close button, search entry with clear button, busy
 * indicator and suggestions list, stacked inside a frame that becomes the page content.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.Controls;
using DalvoZo.Core.Models.Search;
using DalvoZo.Core.ViewModels.Common;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class SearchPopupPage : BasePopupPage<SearchPopupViewModel>
    {
        public SearchPopupPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The bindings give only property names and no source, so they resolve against the page's
        /// current BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            var closeButton = new Button
            {
                Text = "Close",
                HorizontalOptions = LayoutOptions.End
            };
            closeButton.SetBinding(Button.CommandProperty, nameof(SearchPopupViewModel.CloseCommand));

            SearchEntry = new BorderlessEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            SearchEntry.SetBinding(Entry.TextProperty, nameof(SearchPopupViewModel.SearchTerms), BindingMode.TwoWay);

            var clearButton = new Button
            {
                Text = "Clear"
            };
            clearButton.SetBinding(Button.CommandProperty, nameof(SearchPopupViewModel.ClearSearchCommand));

            var searchBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { SearchEntry, clearButton }
            };

            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(SearchPopupViewModel.IsBusy));
            busyIndicator.SetBinding(IsVisibleProperty, nameof(SearchPopupViewModel.IsBusy));

            var suggestionsView = new CollectionView
            {
                SelectionMode = SelectionMode.None
            };
            suggestionsView.SetBinding(ItemsView.ItemsSourceProperty, nameof(SearchPopupViewModel.Suggestions));

            PopupFrame = new Frame
            {
                Content = new StackLayout
                {
                    Children = { closeButton, searchBar, busyIndicator, suggestionsView }
                }
            };

            Content = PopupFrame;
        }
    }
}
