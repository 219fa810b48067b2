/*
 * Builds the warranties page in code: a top bar, a scrolling list bound to the view model's
 * customer warranties, and a spinner overlay shown while IsBusy is true.
 */
using DalvoZo.Core.ViewModels.Account;

using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class WarrantiesPage : BaseContentPage<WarrantiesPageViewModel>
    {
        private Grid PageGrid;
        private Grid NavigationBar;

        public WarrantiesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resources are set first so later FindResource calls find page-local keys.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary
            {
                { "FirstFullRatingStarDecimalThresholdValue", 0.75m },
                { "SecondFullRatingStarDecimalThresholdValue", 1.75m },
                { "ThirdFullRatingStarDecimalThresholdValue", 2.75m },
                { "FourthFullRatingStarDecimalThresholdValue", 3.75m },
                { "FifthFullRatingStarDecimalThresholdValue", 4.75m },
                { "ProductRatingToFirstRatingStarTextConverter", CreateRatingStarTextConverter(0.25m, 0.75m) },
                { "ProductRatingToSecondRatingStarTextConverter", CreateRatingStarTextConverter(1.25m, 1.75m) },
                { "ProductRatingToThirdRatingStarTextConverter", CreateRatingStarTextConverter(2.25m, 2.75m) },
                { "ProductRatingToFourthRatingStarTextConverter", CreateRatingStarTextConverter(3.25m, 3.75m) },
                { "ProductRatingToFifthRatingStarTextConverter", CreateRatingStarTextConverter(4.25m, 4.75m) }
            };
            Resources = resources;
            Style = FindResource<Style>("BaseContentPageStyle");

            var backLabel = new Label
            {
                Style = FindResource<Style>("ActionBarButtonLabelStyle"),
                Text = "\uF104"
            };
            backLabel.SetBinding(TouchEffect.CommandProperty, "BackCommand");

            var titleLabel = new Label
            {
                Style = FindResource<Style>("ActionBarLabelStyle"),
                Text = "Garanții"
            };
            Grid.SetColumn(titleLabel, 1);

            NavigationBar = new Grid
            {
                StyleId = "NavigationBar",
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 60 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 60 }
                },
                Style = FindResource<Style>("ActionBarGridStyle")
            };
            NavigationBar.Children.Add(backLabel);
            NavigationBar.Children.Add(titleLabel);

            var warrantiesLayout = new StackLayout
            {
                Padding = new Thickness(16, 8, 16, 0)
            };
            warrantiesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "CustomerWarrantiesModel.CustomerWarranties");
            BindableLayout.SetEmptyViewTemplate(warrantiesLayout, new DataTemplate(LoadEmptyViewTemplate));
            BindableLayout.SetItemTemplate(warrantiesLayout, new DataTemplate(LoadWarrantyItemTemplate));

            var contentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 630
            };
            contentLayout.Children.Add(warrantiesLayout);

            var scrollView = new ScrollView
            {
                BackgroundColor = FindResource<Color>("Gray-200"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 66),
                Style = FindResource<Style>("BaseScrollViewStyle"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = contentLayout
            };
            Grid.SetRow(scrollView, 1);

            PageGrid = new Grid
            {
                StyleId = "PageGrid",
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = GridLength.Star }
                },
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutBounds(PageGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(PageGrid, AbsoluteLayoutFlags.All);
            PageGrid.Children.Add(NavigationBar);
            PageGrid.Children.Add(scrollView);

            var busyBoxView = new BoxView
            {
                Style = FindResource<Style>("BusyBoxViewStyle")
            };
            AbsoluteLayout.SetLayoutBounds(busyBoxView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(busyBoxView, AbsoluteLayoutFlags.All);
            busyBoxView.SetBinding(IsVisibleProperty, "IsBusy");

            var activityIndicator = new ActivityIndicator
            {
                Style = FindResource<Style>("PrimaryActivityIndicatorStyle")
            };
            AbsoluteLayout.SetLayoutBounds(activityIndicator, new Rectangle(0.5, 0.5, -1, -1));
            AbsoluteLayout.SetLayoutFlags(activityIndicator, AbsoluteLayoutFlags.PositionProportional);
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(PageGrid);
            rootLayout.Children.Add(busyBoxView);
            rootLayout.Children.Add(activityIndicator);

            Content = rootLayout;
        }

        /// <summary>
        /// A rating of 2.5 given to the third star's converter (2.25 to 2.75) is in range, giving
        /// TrueObject.
        /// </summary>
        private static MultiConverter CreateRatingStarTextConverter(decimal minValue, decimal maxValue)
        {
            return new MultiConverter
            {
                new IsInRangeConverter
                {
                    MinValue = minValue,
                    MaxValue = maxValue
                },
                new BoolToObjectConverter
                {
                    FalseObject = "\uF005",
                    TrueObject = "\uF5C0"
                }
            };
        }

        /// <summary>
        /// Page resources win over application ones; a missing key yields default.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var localValue))
                return (T)localValue;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return (T)appValue;

            return default;
        }
    }
}
