using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.ViewModels.Account;

namespace DalvoZo.Core.Views.Account
{
    public partial class CustomerProductReviewsPage : BaseContentPage<CustomerProductReviewsPageViewModel>
    {
        public CustomerProductReviewsPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "FirstFullRatingStarInt32ThresholdValue", 1 },
                { "SecondFullRatingStarInt32ThresholdValue", 2 },
                { "ThirdFullRatingStarInt32ThresholdValue", 3 },
                { "FourthFullRatingStarInt32ThresholdValue", 4 },
                { "FifthFullRatingStarInt32ThresholdValue", 5 },
                { "InvertedBoolConverter", new InvertedBoolConverter() }
            };
            Style = GetStyle("BaseContentPageStyle");

            var pageGrid = new Grid
            {
                StyleId = "PageGrid",
                RowSpacing = 0d,
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var navigationBar = new Grid
            {
                StyleId = "NavigationBar",
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 60 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 60 }
                }
            };

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("PageGrid", pageGrid);
            nameScope.RegisterName("NavigationBar", navigationBar);
            PageGrid = pageGrid;
            NavigationBar = navigationBar;

            navigationBar.Style = GetStyle("ActionBarGridStyle");

            var backLabel = new Label();
            backLabel.SetBinding(TouchEffect.CommandProperty, "BackCommand");
            backLabel.Style = GetStyle("ActionBarButtonLabelStyle");
            backLabel.Text = "\uF104";
            navigationBar.Children.Add(backLabel);

            var titleLabel = new Label();
            Grid.SetColumn(titleLabel, 1);
            titleLabel.Style = GetStyle("ActionBarLabelStyle");
            titleLabel.Text = "Recenzii produse";
            navigationBar.Children.Add(titleLabel);

            pageGrid.Children.Add(navigationBar);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);
            scrollView.Style = GetStyle("BaseScrollViewStyle");

            var contentLayout = new StackLayout { Spacing = 16d };
            contentLayout.Style = GetStyle("ResponsiveCenteredStackLayoutStyle");

            var reviewsLayout = new StackLayout();
            reviewsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ProductReviews");
            reviewsLayout.Style = GetStyle("ListStackLayoutStyle");

            var reviewItemTemplateLoader = new ProductReviewItemTemplateLoader { root = this };
            var reviewItemTemplate = new DataTemplate(reviewItemTemplateLoader.LoadDataTemplate);
            reviewItemTemplateLoader.parentValues = new object[]
            {
                reviewItemTemplate,
                reviewsLayout,
                contentLayout,
                scrollView,
                pageGrid,
                this
            };
            BindableLayout.SetItemTemplate(reviewsLayout, reviewItemTemplate);

            contentLayout.Children.Add(reviewsLayout);
            scrollView.Content = contentLayout;
            pageGrid.Children.Add(scrollView);

            Content = pageGrid;
        }

        private Style GetStyle(string key)
        {
            if (Resources.TryGetValue(key, out object value))
                return (Style)value;

            return (Style)Application.Current.Resources[key];
        }
    }
}
