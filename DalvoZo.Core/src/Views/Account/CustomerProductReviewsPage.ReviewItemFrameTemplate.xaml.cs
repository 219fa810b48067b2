/*
 * Builds, in code, the view for one customer product review: a styled frame around a grid with
 * title, five rating stars, review text, product name, written-on text and approval status.
 * CreateReviewItemTemplate wraps CreateReviewItemView in a DataTemplate, and every element binds
 * to properties of the review item it displays. Each star has its own CompareConverter that picks
 * a font family by comparing the item's Rating with a threshold resource. Every style, converter
 * and threshold is fetched through FindResource, which checks the page's resources before the
 * application's.
 */
using System;
using DalvoZo.Core.ViewModels.Account;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CustomerProductReviewsPage : BaseContentPage<CustomerProductReviewsPageViewModel>
    {
        public CustomerProductReviewsPage()
        {
            InitializeComponent();

            // ViewModel is used when the base page already has one; otherwise a fresh view model
            // becomes the binding context, so bindings always have a non-null source.
            BindingContext = ViewModel ?? new CustomerProductReviewsPageViewModel();
        }

        private DataTemplate CreateReviewItemTemplate()
        {
            // The factory form of DataTemplate runs CreateReviewItemView once for each item, so no
            // controls are shared between items. A view can have only one parent, so one shared
            // tree could not serve several items.
            return new DataTemplate(CreateReviewItemView);
        }

        private View CreateReviewItemView()
        {
            var titleLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 10),
                Style = (Style)FindResource("ItemTitleLabelStyle")
            };
            // The title sits in the Star-width column 0, so it takes whatever width the Auto-width
            // star column 1 leaves.
            Grid.SetColumn(titleLabel, 0);
            Grid.SetRow(titleLabel, 0);
            titleLabel.SetBinding(Label.TextProperty, "Title");

            var ratingLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 12, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 1,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(ratingLayout, 1);
            Grid.SetRow(ratingLayout, 0);
            // The first four stars use GreaterOrEqual, so each shows as full whenever Rating
            // reaches its threshold. The fifth uses Equal, so it is full only when Rating matches
            // its threshold exactly.
            ratingLayout.Children.Add(CreateRatingStar("FirstFullRatingStarInt32ThresholdValue", CompareConverter.OperatorType.GreaterOrEqual));
            ratingLayout.Children.Add(CreateRatingStar("SecondFullRatingStarInt32ThresholdValue", CompareConverter.OperatorType.GreaterOrEqual));
            ratingLayout.Children.Add(CreateRatingStar("ThirdFullRatingStarInt32ThresholdValue", CompareConverter.OperatorType.GreaterOrEqual));
            ratingLayout.Children.Add(CreateRatingStar("FourthFullRatingStarInt32ThresholdValue", CompareConverter.OperatorType.GreaterOrEqual));
            ratingLayout.Children.Add(CreateRatingStar("FifthFullRatingStarInt32ThresholdValue", CompareConverter.OperatorType.Equal));

            var reviewTextLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)FindResource("ItemTitleLabelStyle")
            };
            // The review text's column and row refer to the inner three-row grid below, not to the
            // item grid. Only row 0 of that grid gets a child here.
            Grid.SetColumn(reviewTextLabel, 0);
            Grid.SetColumnSpan(reviewTextLabel, 2);
            Grid.SetRow(reviewTextLabel, 0);
            reviewTextLabel.SetBinding(Label.TextProperty, "ReviewText");

            var reviewTextGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            reviewTextGrid.Children.Add(reviewTextLabel);

            var reviewTextFrame = new Frame
            {
                CornerRadius = 10,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 6),
                Content = reviewTextGrid
            };
            // Row 2 of the item grid is the only Star-height row, so this frame takes any spare
            // vertical space. Nothing built here is placed in row 1, which is Auto height.
            Grid.SetColumnSpan(reviewTextFrame, 2);
            Grid.SetRow(reviewTextFrame, 2);
            // A dynamic resource is looked up again whenever "Gray-100" is replaced in the
            // resource chain, unlike the one-time FindResource lookups.
            reviewTextFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-100");

            var productLabel = new Label
            {
                FontFamily = "EuclidCircularBold",
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 6),
                Style = (Style)FindResource("ItemTitleLabelStyle")
            };
            Grid.SetColumn(productLabel, 0);
            Grid.SetColumnSpan(productLabel, 2);
            Grid.SetRow(productLabel, 3);
            productLabel.SetBinding(Label.TextProperty, "ProductName");
            productLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");

            var productTapGesture = new TapGestureRecognizer();
            // The label's own binding context is the review item, so the command is looked up on
            // the nearest ancestor whose BindingContext is a CustomerProductReviewsPageViewModel.
            productTapGesture.SetBinding(
                TapGestureRecognizer.CommandProperty,
                new Binding(
                    "ItemSelectedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CustomerProductReviewsPageViewModel))));
            // The "." path passes the whole review item, not one of its properties, as the command
            // parameter.
            productTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            productLabel.GestureRecognizers.Add(productTapGesture);

            var writtenOnLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 6),
                Style = (Style)FindResource("ItemTitleLabelStyle")
            };
            Grid.SetColumn(writtenOnLabel, 0);
            Grid.SetColumnSpan(writtenOnLabel, 2);
            Grid.SetRow(writtenOnLabel, 4);
            writtenOnLabel.SetBinding(Label.TextProperty, "WrittenOnStr");

            // The written-on label, this label and the approved frame below all sit in row 4. The
            // start, end and centre alignments decide where each one appears in that shared row.
            var pendingStatusLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0),
                Style = (Style)FindResource("ItemTitleLabelStyle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(pendingStatusLabel, 0);
            Grid.SetColumnSpan(pendingStatusLabel, 2);
            Grid.SetRow(pendingStatusLabel, 4);
            // InvertedBoolConverter makes this label visible only when Approved is false. The
            // approved frame binds IsVisible to Approved directly, so for a boolean Approved only
            // one status element shows.
            pendingStatusLabel.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding("Approved", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
            pendingStatusLabel.SetBinding(Label.TextProperty, "ApprovalStatus");

            var approvedStatusLabel = new Label
            {
                Style = (Style)FindResource("ItemTitleLabelStyle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            approvedStatusLabel.SetBinding(Label.TextProperty, "ApprovalStatus");
            approvedStatusLabel.SetDynamicResource(Label.TextColorProperty, "WhiteColor");

            var approvedStatusFrame = new Frame
            {
                CornerRadius = 13,
                HorizontalOptions = LayoutOptions.End,
                Padding = new Thickness(12, 4),
                Style = (Style)FindResource("ContainerFrameStyle"),
                VerticalOptions = LayoutOptions.Center,
                Content = approvedStatusLabel
            };
            Grid.SetColumn(approvedStatusFrame, 0);
            Grid.SetColumnSpan(approvedStatusFrame, 2);
            Grid.SetRow(approvedStatusFrame, 4);
            // The green background comes from the "Green" dynamic resource, and the frame's style
            // comes from ContainerFrameStyle.
            approvedStatusFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Green");
            approvedStatusFrame.SetBinding(VisualElement.IsVisibleProperty, "Approved");

            var itemGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 16,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            // Children added later are drawn over earlier ones in the same cell. In row 4 the two
            // status elements are therefore drawn over the written-on label.
            itemGrid.Children.Add(titleLabel);
            itemGrid.Children.Add(ratingLayout);
            itemGrid.Children.Add(reviewTextFrame);
            itemGrid.Children.Add(productLabel);
            itemGrid.Children.Add(writtenOnLabel);
            itemGrid.Children.Add(pendingStatusLabel);
            itemGrid.Children.Add(approvedStatusFrame);

            return new Frame
            {
                Style = (Style)FindResource("ItemContainerFrameStyle"),
                Content = itemGrid
            };
        }

        private Label CreateRatingStar(string thresholdKey, CompareConverter.OperatorType comparisonOperator)
        {
            // Each star gets its own converter because the threshold and operator differ per star.
            // The threshold resource must implement IComparable, or the cast throws.
            var fontConverter = new CompareConverter
            {
                ComparisonOperator = comparisonOperator,
                ComparingValue = (IComparable)FindResource(thresholdKey),
                TrueObject = FindResource("FontAwesomeSolid"),
                FalseObject = FindResource("FontAwesomeRegular")
            };

            // Every star has the same glyph text. Only the bound font family changes, switching
            // between the FontAwesomeSolid and FontAwesomeRegular resources.
            var star = new Label
            {
                FontSize = 15,
                Style = (Style)FindResource("BaseIconLabelStyle"),
                Text = "\uF005"
            };
            // The binding is re-evaluated whenever the item's Rating changes, so the stars follow
            // the item's Rating.
            star.SetBinding(Label.FontFamilyProperty, new Binding("Rating", converter: fontConverter));
            star.SetDynamicResource(Label.TextColorProperty, "RatingStarColor");

            return star;
        }

        /// <summary>
        /// Only the page's own Resources dictionary is checked before the application-wide
        /// dictionary. A key defined in both places resolves to the page's value.
        /// </summary>
        private object FindResource(string key)
        {
            // TryGetValue does not throw on a missing key, so lookup falls through to the
            // application dictionary. That indexer throws KeyNotFoundException when the key is
            // absent there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
