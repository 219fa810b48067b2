/*
 * Builds the item template for a list of customer product reviews and handles the two actions each
 * item offers. Every item is a swipe view that shows the title, a five-star rating, the review
 * text, a tappable product name, the date it was written and a colored approval status. Swiping
 * reveals an Edit item that carries the bound review and opens an editing page as a modal. Tapping
 * the product name passes the bound review to the view model's OpenProductPage. Both handlers read
 * the review back from the binding on the control that raised the event, and they return without
 * acting when it is missing.
 */
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Services.Customers;
using DalvoZo.Core.ViewModels.Account;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CustomerProductReviewsPage : BaseContentPage<CustomerProductReviewsPageViewModel>
    {
        #region Methods

        #region Templates

        private DataTemplate CreateReviewItemTemplate()
        {
            // The factory runs once for each item view that is created, so every item gets its own
            // controls, converter and handler subscriptions.
            return new DataTemplate(() =>
            {
                var title = new Label { FontAttributes = FontAttributes.Bold };
                title.SetBinding(Label.TextProperty, nameof(CustomerProductReviewModel.Title));

                var stars = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2 };
                // Star indexes 1 to 5 go to the converter as its parameter. For example, a rating
                // of 3 makes stars 1 to 3 gold and stars 4 and 5 light gray.
                for (var star = 1; star <= 5; star++)
                {
                    var starLabel = new Label { Text = "\u2605" };
                    starLabel.SetBinding(Label.TextColorProperty,
                        new Binding(nameof(CustomerProductReviewModel.Rating),
                            converter: new RatingStarColorConverter(), converterParameter: star));
                    stars.Children.Add(starLabel);
                }

                var reviewText = new Label();
                reviewText.SetBinding(Label.TextProperty, nameof(CustomerProductReviewModel.ReviewText));

                var productName = new Label { TextDecorations = TextDecorations.Underline };
                productName.SetBinding(Label.TextProperty, nameof(CustomerProductReviewModel.ProductName));

                var productLayout = new StackLayout();
                productLayout.Children.Add(productName);
                var productTap = new TapGestureRecognizer();
                // The tap is attached to the layout, so the sender in Customer_Tapped is this
                // StackLayout, which is what that handler casts to.
                productTap.Tapped += Customer_Tapped;
                productLayout.GestureRecognizers.Add(productTap);

                var editItem = new SwipeItem { Text = "Edit" };
                // The path "." binds the whole review object, so Edit_Invoked can recover it from
                // CommandParameter.
                editItem.SetBinding(MenuItem.CommandParameterProperty, ".");
                editItem.Invoked += Edit_Invoked;

                var writtenOn = new Label { FontSize = 12 };
                writtenOn.SetBinding(Label.TextProperty, nameof(CustomerProductReviewModel.WrittenOnStr));

                var approvedStatus = new Label { TextColor = Color.Green };
                // This label shows only when Approved is true, and the trigger below hides the
                // pending label in that case, so exactly one status label is visible.
                approvedStatus.SetBinding(IsVisibleProperty, nameof(CustomerProductReviewModel.Approved));
                approvedStatus.SetBinding(Label.TextProperty, nameof(CustomerProductReviewModel.ApprovalStatus));

                var pendingStatus = new Label { TextColor = Color.OrangeRed };
                var approvedTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding(nameof(CustomerProductReviewModel.Approved)),
                    Value = true
                };
                approvedTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
                pendingStatus.Triggers.Add(approvedTrigger);
                pendingStatus.SetBinding(Label.TextProperty, nameof(CustomerProductReviewModel.ApprovalStatus));

                var content = new StackLayout { Padding = 10 };
                content.Children.Add(title);
                content.Children.Add(stars);
                content.Children.Add(reviewText);
                content.Children.Add(productLayout);
                content.Children.Add(writtenOn);
                content.Children.Add(approvedStatus);
                content.Children.Add(pendingStatus);

                return new SwipeView
                {
                    RightItems = new SwipeItems { editItem },
                    Content = content
                };
            });
        }

        private sealed class RatingStarColorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // A value that is not an int counts as 0, so all five stars turn gray. A parameter
                // that is not an int also counts as 0, so that star is gold for any rating of 0 or
                // more.
                var rating = value is int r ? r : 0;
                var star = parameter is int s ? s : 0;
                return rating >= star ? Color.Gold : Color.LightGray;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // The binding is display-only, so nothing is written back to the source.
                return Binding.DoNothing;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// This is async void because it is an event handler, so exceptions from the modal push are
        /// not observed by the caller.
        /// </summary>
        private async void Edit_Invoked(object sender, EventArgs e)
        {
            var fi = (sender as Xamarin.Forms.MenuItem);
            var review = fi?.CommandParameter as CustomerProductReviewModel;

            if (review == null)
                return;

            //open review page
            var reviewPageModel = new CustomerProductReviewPageModel() { ProductReview = review };
            // The review is wrapped in a page model and pushed modally with the editing view model
            // type.
            await DI.ModalService.PushModalAsync<CustomerProductReviewPageViewModel, 
                CustomerProductReviewPageModel>(reviewPageModel);
        }

        private void Customer_Tapped(object sender, EventArgs e)
        {
            // The direct cast works because this handler is only attached to the product layout.
            // Another sender type would throw here.
            var productReview = ((Xamarin.Forms.StackLayout)sender).BindingContext as CustomerProductReviewModel;
            if (productReview == null)
                return;

            ViewModel.OpenProductPage(productReview);
        }

        #endregion
        #endregion
    }
}
