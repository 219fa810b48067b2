/*
 * Builds the reward points page in code: a navigation bar above a scrolling list of entries, with
 * a header card for the reward amount and balance.
 */
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.Domain;
using DalvoZo.Core.ViewModels.Account;

namespace DalvoZo.Core.Views.Account
{
    public sealed partial class RewardPointsPage : BaseContentPage<RewardPointsPageViewModel>
    {
        /// <summary>
        /// The currency symbol appears after the amount when CurrencyPosition is End and before it
        /// otherwise. Reaching one remaining item runs the load-more command.
        /// </summary>
        private void InitializeComponent()
        {
            T FromResources<T>(string key) => (T)Application.Current.Resources[key];

            var currencyPositionToBoolConverter = new EnumToBoolConverter();
            currencyPositionToBoolConverter.TrueValues.Add(CurrencyPosition.End);
            currencyPositionToBoolConverter.TrueValues.Add(CurrencyPosition.End);

            var currencyPositionEndConverter = new EnumToBoolConverter();
            currencyPositionEndConverter.TrueValues.Add(CurrencyPosition.End);
            currencyPositionEndConverter.TrueValues.Add(CurrencyPosition.End);

            var currencyPositionToInvertedBoolConverter = new MultiConverter();
            currencyPositionToInvertedBoolConverter.Add(currencyPositionEndConverter);
            currencyPositionToInvertedBoolConverter.Add(new InvertedBoolConverter());

            var pageResources = new ResourceDictionary
            {
                { "CurrencyPositionToBoolConverter", currencyPositionToBoolConverter },
                { "CurrencyPositionToInvertedBoolConverter", currencyPositionToInvertedBoolConverter },
                { "InvertedBoolConverter", new InvertedBoolConverter() },
                { "IsNotNullOrEmptyConverter", new IsNotNullOrEmptyConverter() },
                { "AllTrueConverter", new VariableMultiValueConverter { ConditionType = MultiBindingCondition.All } }
            };

            Resources = pageResources;
            Style = FromResources<Style>("BaseContentPageStyle");

            PageGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = GridLength.Star }
                },
                RowSpacing = 0
            };

            NavigationBar = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = 60 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 60 }
                },
                Style = FromResources<Style>("ActionBarGridStyle")
            };

            var backLabel = new Label
            {
                Style = FromResources<Style>("ActionBarButtonLabelStyle"),
                Text = "\uF104"
            };
            backLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BackCommand"));
            NavigationBar.Children.Add(backLabel);

            var titleLabel = new Label
            {
                Style = FromResources<Style>("ActionBarLabelStyle"),
                Text = "Puncte de fidelitate"
            };
            Grid.SetColumn(titleLabel, 1);
            NavigationBar.Children.Add(titleLabel);

            PageGrid.Children.Add(NavigationBar);

            var rewardPointsCollectionView = new CollectionView
            {
                RemainingItemsThreshold = 1,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(rewardPointsCollectionView, 1);
            rewardPointsCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("CustomerRewardPoints.RewardPoints"));
            rewardPointsCollectionView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, new Binding("LoadMoreRewardPointsEntriesCommand"));

            var busyIndicator = new ActivityIndicator
            {
                Margin = new Thickness(0, 16, 0, 0),
                Style = FromResources<Style>("PrimaryActivityIndicatorStyle")
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));

            var footerLayout = new StackLayout { Spacing = 0 };
            footerLayout.Children.Add(busyIndicator);
            footerLayout.Children.Add(new TemplatedView { HeightRequest = 16 });
            rewardPointsCollectionView.Footer = footerLayout;

            var rewardLabel = new Label
            {
                FontSize = 22,
                Style = FromResources<Style>("HeaderLabelStyle"),
                Text = "Recompensă:"
            };
            rewardLabel.SetDynamicResource(Label.TextColorProperty, "SuccessColor");

            var currencyBeforeLabel = new Label
            {
                FontSize = 22,
                Style = FromResources<Style>("HeaderLabelStyle")
            };
            currencyBeforeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition", converter: currencyPositionToInvertedBoolConverter));
            currencyBeforeLabel.SetBinding(Label.TextProperty, new Binding("Currency"));
            currencyBeforeLabel.SetDynamicResource(Label.TextColorProperty, "SuccessColor");

            var integerPartLabel = new Label
            {
                FontSize = 22,
                Style = FromResources<Style>("HeaderLabelStyle")
            };
            integerPartLabel.SetBinding(Label.TextProperty, new Binding("CustomerRewardPoints.RewardPointsAmountValue.IntegerPart"));
            integerPartLabel.SetDynamicResource(Label.TextColorProperty, "SuccessColor");

            var decimalPartLabel = new Label
            {
                FontSize = 11,
                Margin = new Thickness(2, 3, 2, 0),
                Style = FromResources<Style>("HeaderLabelStyle")
            };
            decimalPartLabel.SetBinding(Label.TextProperty, new Binding("CustomerRewardPoints.RewardPointsAmountValue.DecimalPart"));
            decimalPartLabel.SetDynamicResource(Label.TextColorProperty, "SuccessColor");

            var currencyAfterLabel = new Label
            {
                FontSize = 22,
                Style = FromResources<Style>("HeaderLabelStyle")
            };
            currencyAfterLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition", converter: currencyPositionToBoolConverter));
            currencyAfterLabel.SetBinding(Label.TextProperty, new Binding("Currency"));
            currencyAfterLabel.SetDynamicResource(Label.TextColorProperty, "SuccessColor");

            var rewardAmountLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(rewardAmountLayout, 2);
            rewardAmountLayout.Children.Add(currencyBeforeLabel);
            rewardAmountLayout.Children.Add(integerPartLabel);
            rewardAmountLayout.Children.Add(decimalPartLabel);
            rewardAmountLayout.Children.Add(currencyAfterLabel);

            var rewardGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 0
            };
            rewardGrid.Children.Add(rewardLabel);
            rewardGrid.Children.Add(rewardAmountLayout);

            var balanceTitleLabel = new Label
            {
                FontSize = 17,
                Style = FromResources<Style>("SemiBoldLabelStyle"),
                Text = "Bilanț curent:"
            };

            var balanceValueLabel = new Label
            {
                FontSize = 17,
                HorizontalOptions = LayoutOptions.End,
                Style = FromResources<Style>("SemiBoldLabelStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(balanceValueLabel, 1);
            balanceValueLabel.SetBinding(Label.TextProperty, new Binding("CustomerRewardPoints.RewardPointsBalance", stringFormat: "{0} puncte"));

            var balanceGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 0
            };
            balanceGrid.Children.Add(balanceTitleLabel);
            balanceGrid.Children.Add(balanceValueLabel);

            var headerContentLayout = new StackLayout { Spacing = 6 };
            headerContentLayout.Children.Add(rewardGrid);
            headerContentLayout.Children.Add(balanceGrid);

            var headerCardFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = FromResources<Style>("ItemContainerFrameStyle"),
                WidthRequest = 568,
                Content = headerContentLayout
            };

            rewardPointsCollectionView.Header = new Frame
            {
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent,
                HasShadow = false,
                Padding = new Thickness(16, 16, 16, 0),
                Content = headerCardFrame
            };

            rewardPointsCollectionView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = 6
            };

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new gb
            {
                parentValues = new object[] { itemTemplate, rewardPointsCollectionView, PageGrid, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            rewardPointsCollectionView.ItemTemplate = itemTemplate;

            PageGrid.Children.Add(rewardPointsCollectionView);

            Content = PageGrid;
        }
    }
}
