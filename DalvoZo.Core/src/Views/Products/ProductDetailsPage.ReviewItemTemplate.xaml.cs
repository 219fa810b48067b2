/*
 * Builds in code the item template that lays out one product review on the product details page,
 * with every label bound to a property of the review item used as binding context. The template
 * stacks a header (initial, name, date), the title, a row of five rating stars, the review text
 * and the helpfulness counts. All star labels bind to the same Rating value and hand their own
 * position to one shared converter, which chooses a filled or an empty star.
 */
using System;
using System.Globalization;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private static DataTemplate CreateReviewItemTemplate()
        {
            // The factory lambda runs once for each displayed item, so every review row gets its
            // own fresh view tree and no views are shared between rows.
            return new DataTemplate(() =>
            {
                var initialLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                initialLabel.SetBinding(Label.TextProperty, nameof(ProductReviewModel.CustomerNameFirstLetter));

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, nameof(ProductReviewModel.CustomerName));

                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, nameof(ProductReviewModel.WrittenOn));

                var titleLabel = new Label { FontAttributes = FontAttributes.Bold };
                titleLabel.SetBinding(Label.TextProperty, nameof(ProductReviewModel.Title));

                var ratingLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                // Each star label gets its position 1 to 5 as the converter parameter; with Rating
                // 3, stars 1–3 render filled and stars 4–5 render empty.
                for (var star = 1; star <= 5; star++)
                {
                    var starLabel = new Label();
                    starLabel.SetBinding(Label.TextProperty,
                        new Binding(nameof(ProductReviewModel.Rating), converter: RatingStarConverter.Instance, converterParameter: star));
                    ratingLayout.Children.Add(starLabel);
                }

                var reviewTextLabel = new Label();
                reviewTextLabel.SetBinding(Label.TextProperty, nameof(ProductReviewModel.ReviewText));

                var helpfulYesLabel = new Label();
                // A dotted path string reaches into the nested Helpfulness object, so renaming
                // those members is not caught at compile time, unlike the nameof bindings above.
                helpfulYesLabel.SetBinding(Label.TextProperty, "Helpfulness.HelpfulYesTotal");

                var helpfulNoLabel = new Label();
                helpfulNoLabel.SetBinding(Label.TextProperty, "Helpfulness.HelpfulNoTotal");

                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        initialLabel,
                        new StackLayout { Children = { nameLabel, dateLabel } }
                    }
                };

                var helpfulnessLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { helpfulYesLabel, helpfulNoLabel }
                };

                return new StackLayout
                {
                    Children =
                    {
                        headerLayout,
                        titleLabel,
                        ratingLayout,
                        reviewTextLabel,
                        helpfulnessLayout
                    }
                };
            });
        }

        private sealed class RatingStarConverter : IValueConverter
        {
            /// <summary>
            /// The converter keeps no state, so one instance can serve every star binding in every
            /// row.
            /// </summary>
            public static readonly RatingStarConverter Instance = new RatingStarConverter();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Any value that is not a boxed int, including null, counts as 0, so it shows all
                // five stars empty.
                var rating = value is int ratingValue ? ratingValue : 0;
                var star = parameter is int starValue ? starValue : 0;
                return rating >= star ? "★" : "☆";
            }

            /// <summary>
            /// The bindings only flow one way; Binding.DoNothing leaves the source value unchanged.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Binding.DoNothing;
            }
        }
    }
}
