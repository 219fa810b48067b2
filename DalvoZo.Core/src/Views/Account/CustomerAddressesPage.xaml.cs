/*
 * Builds the addresses page in code: a navigation bar whose buttons switch on
 * IsMultipleSelectActivated, above a pull-to-refresh address list with an add button and busy
 * overlay.
 */
using DalvoZo.Core.ViewModels.Account;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DalvoZo.Core.Views.Account
{
    public sealed partial class CustomerAddressesPage : BaseContentPage<CustomerAddressesPageViewModel>
    {
        private void InitializeComponent()
        {
            var addressSelectedColor = new BoolToObjectConverter
            {
                FalseObject = FindStaticResource<object>("Gray-White"),
                TrueObject = FindStaticResource<object>("Gray9")
            };
            var invertedBoolConverter = new InvertedBoolConverter();
            var isNotNullOrEmptyConverter = new IsNotNullOrEmptyConverter();

            var resources = new ResourceDictionary
            {
                { "AddressSelectedColor", addressSelectedColor },
                { "InvertedBoolConverter", invertedBoolConverter },
                { "IsNotNullOrEmptyConverter", isNotNullOrEmptyConverter }
            };

            Resources = resources;
            Style = FindStaticResource<Style>("BaseContentPageStyle");

            PageGrid = new Grid
            {
                StyleId = "PageGrid",
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            NavigationBar = new Grid
            {
                StyleId = "NavigationBar",
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 60 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 60 }
                },
                Style = FindStaticResource<Style>("ActionBarGridStyle")
            };

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("PageGrid", PageGrid);
            nameScope.RegisterName("NavigationBar", NavigationBar);

            var backLabel = new Label
            {
                Style = FindStaticResource<Style>("ActionBarButtonLabelStyle"),
                Text = "\uF104"
            };
            backLabel.SetBinding(TouchEffect.CommandProperty, "BackCommand");
            backLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMultipleSelectActivated", converter: invertedBoolConverter));
            NavigationBar.Children.Add(backLabel);

            var cancelSelectLabel = new Label
            {
                Style = FindStaticResource<Style>("ActionBarButtonLabelStyle"),
                Text = "\uF00D"
            };
            cancelSelectLabel.SetBinding(TouchEffect.CommandProperty, "CancelMultipleAddressesSelectCommand");
            cancelSelectLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMultipleSelectActivated");
            NavigationBar.Children.Add(cancelSelectLabel);

            var titleLabel = new Label
            {
                Style = FindStaticResource<Style>("ActionBarLabelStyle"),
                Text = "Adrese"
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMultipleSelectActivated", converter: invertedBoolConverter));
            NavigationBar.Children.Add(titleLabel);

            var selectedCountLabel = new Label
            {
                Style = FindStaticResource<Style>("ActionBarLabelStyle")
            };
            Grid.SetColumn(selectedCountLabel, 1);
            selectedCountLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMultipleSelectActivated");
            selectedCountLabel.SetBinding(Label.TextProperty, new Binding("NumberOfSelectedAddresses", stringFormat: "Adrese selectate: {0}"));
            NavigationBar.Children.Add(selectedCountLabel);

            var deleteSelectedLabel = new Label
            {
                Style = FindStaticResource<Style>("ActionBarButtonLabelStyle"),
                Text = "\uF2ED"
            };
            deleteSelectedLabel.SetBinding(TouchEffect.CommandProperty, "DeleteMultipleAddressesCommand");
            Grid.SetColumn(deleteSelectedLabel, 2);
            deleteSelectedLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMultipleSelectActivated");
            NavigationBar.Children.Add(deleteSelectedLabel);

            PageGrid.Children.Add(NavigationBar);

            var refreshView = new RefreshView();
            Grid.SetRow(refreshView, 1);
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");

            var contentLayout = new AbsoluteLayout();

            var scrollView = new ScrollView
            {
                Style = FindStaticResource<Style>("BaseScrollViewStyle")
            };
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);

            var addressesLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 600
            };
            addressesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Addresses");

            var addressTemplate = new DataTemplate();
            var templateLoader = new AddressItemTemplate
            {
                parentValues = new object[] { addressTemplate, addressesLayout, scrollView, contentLayout, refreshView, PageGrid, this },
                root = this
            };
            ((IDataTemplate)addressTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(addressesLayout, addressTemplate);

            scrollView.Content = addressesLayout;
            contentLayout.Children.Add(scrollView);

            var addButton = new Button
            {
                CornerRadius = 27,
                FontFamily = FindStaticResource<string>("FontAwesomeSolid"),
                FontSize = 24,
                HeightRequest = 54,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(16),
                Text = "\uF067",
                WidthRequest = 54
            };
            AbsoluteLayout.SetLayoutBounds(addButton, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(addButton, AbsoluteLayoutFlags.PositionProportional);
            addButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");
            addButton.SetBinding(Button.CommandProperty, "AddNewAddressCommand");
            addButton.SetDynamicResource(Button.TextColorProperty, "WhiteColor");
            contentLayout.Children.Add(addButton);

            var busyBoxView = new BoxView
            {
                Style = FindStaticResource<Style>("BusyBoxViewStyle")
            };
            AbsoluteLayout.SetLayoutBounds(busyBoxView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(busyBoxView, AbsoluteLayoutFlags.All);
            busyBoxView.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            contentLayout.Children.Add(busyBoxView);

            var activityIndicator = new ActivityIndicator
            {
                Style = FindStaticResource<Style>("PrimaryActivityIndicatorStyle")
            };
            AbsoluteLayout.SetLayoutBounds(activityIndicator, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(activityIndicator, AbsoluteLayoutFlags.PositionProportional);
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            contentLayout.Children.Add(activityIndicator);

            refreshView.Content = contentLayout;
            PageGrid.Children.Add(refreshView);

            Content = PageGrid;
        }

        /// <summary>
        /// Reads application-level resources only; a missing key or a value of another type throws
        /// while the page is being built.
        /// </summary>
        private static T FindStaticResource<T>(string key) => (T)Application.Current.Resources[key];
    }
}
