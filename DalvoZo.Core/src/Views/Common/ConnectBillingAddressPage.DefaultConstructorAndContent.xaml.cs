/*
 * Builds the billing-address page's controls in code on top of the XAML-defined NavigationBar and
 * PageGrid. The constructor loads the XAML first, then BuildContent adds a back button to the
 * navigation bar and fills a scrolling stack with controls. The stack holds the shimmer
 * placeholder, search bar, address list, messages and action buttons. Every control binds by
 * property name against the page's BindingContext, so visibility, text and commands follow the
 * bound object's state.
 */
using DalvoZo.Core.ViewModels.Common;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Xaml;
using ConnectBillingAddressPageViewModel = DalvoZo.Core.ViewModels.Common.ConnectBillingAddressPageViewModel;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ConnectBillingAddressPage : BaseContentPage<ConnectBillingAddressPageViewModel>
    {
        /// <summary>
        /// A dotted path that cannot come from nameof. The list, the separator and the empty label
        /// all bind to it, so they react to the same collection.
        /// </summary>
        private const string AvailableAddressesPath = "ConnectProductDetails.Membership.AvailableAddresses";

        public ConnectBillingAddressPage()
        {
            // Must run before BuildContent, because it assigns NavigationBar and PageGrid.
            // Swapping the two calls would dereference null fields.
            InitializeComponent();
            BuildContent();
        }

        private void BuildContent()
        {
            var backButton = new Button { Text = "<" };
            backButton.SetBinding(Button.CommandProperty, nameof(ConnectBillingAddressPageViewModel.BackCommand));
            NavigationBar.Children.Add(backButton);

            var content = new StackLayout();
            Skeleton.SetIsParent(content, true);
            // The stack and the placeholder below both bind IsBusy to IsVisibleShimmer, so the
            // skeleton state on the parent and on its placeholder switch together.
            content.SetBinding(Skeleton.IsBusyProperty, nameof(ConnectBillingAddressPageViewModel.IsVisibleShimmer));

            var shimmerPlaceholder = new BoxView { HeightRequest = 40 };
            shimmerPlaceholder.SetBinding(Skeleton.IsBusyProperty, nameof(ConnectBillingAddressPageViewModel.IsVisibleShimmer));
            content.Children.Add(shimmerPlaceholder);

            var filterBar = new StackLayout();
            filterBar.SetBinding(VisualElement.IsVisibleProperty, nameof(ConnectBillingAddressPageViewModel.ShowBillingAddressFilterBar));
            var searchBar = new SearchBar();
            // TwoWay lets typed text flow back into BillingAddressSearchTerm. The filter command
            // fires only when a search is submitted, not on each keystroke.
            searchBar.SetBinding(SearchBar.TextProperty, nameof(ConnectBillingAddressPageViewModel.BillingAddressSearchTerm), BindingMode.TwoWay);
            searchBar.SetBinding(SearchBar.SearchCommandProperty, nameof(ConnectBillingAddressPageViewModel.FilterBillingAddressesCommand));
            filterBar.Children.Add(searchBar);
            content.Children.Add(filterBar);

            var addressList = new CollectionView { SelectionMode = SelectionMode.Single };
            addressList.SetBinding(ItemsView.ItemsSourceProperty, AvailableAddressesPath);
            // The list's height comes from BillingAddressListHeight instead of being measured from
            // its items.
            addressList.SetBinding(VisualElement.HeightRequestProperty, nameof(ConnectBillingAddressPageViewModel.BillingAddressListHeight));
            content.Children.Add(addressList);

            var listSeparator = new BoxView { HeightRequest = 1, Color = Color.LightGray };
            // The separator and the empty label use opposite converters on the same path. A null
            // or empty list shows only the label, and a list with one or more items shows only the
            // separator.
            listSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding(AvailableAddressesPath, converter: new ListIsNotNullOrEmptyConverter()));
            content.Children.Add(listSeparator);

            var emptyLabel = new Label { Text = "No billing addresses available" };
            emptyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(AvailableAddressesPath, converter: new ListIsNullOrEmptyConverter()));
            content.Children.Add(emptyLabel);

            var newAddressButton = new Button { Text = "Add new billing address" };
            newAddressButton.SetBinding(Button.CommandProperty, nameof(ConnectBillingAddressPageViewModel.NewBillingAddressCommand));
            content.Children.Add(newAddressButton);

            var errorLabel = new Label { TextColor = Color.Red };
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ConnectBillingAddressPageViewModel.ShowError));
            errorLabel.SetBinding(Label.TextProperty, nameof(ConnectBillingAddressPageViewModel.Error));
            content.Children.Add(errorLabel);

            var confirmButton = new Button { Text = "Confirm" };
            confirmButton.SetBinding(Button.CommandProperty, nameof(ConnectBillingAddressPageViewModel.ConfirmCommand));
            content.Children.Add(confirmButton);

            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ConnectBillingAddressPageViewModel.IsBusy));
            // IsRunning and IsVisible share IsBusy, so the indicator takes no space while idle.
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(ConnectBillingAddressPageViewModel.IsBusy));
            content.Children.Add(busyIndicator);

            var scrollView = new ScrollView { Content = content };
            // Places the scroll view in row 1 of the XAML grid. The stack scrolls when it is
            // taller than that row.
            Grid.SetRow(scrollView, 1);
            PageGrid.Children.Add(scrollView);
        }
    }
}
