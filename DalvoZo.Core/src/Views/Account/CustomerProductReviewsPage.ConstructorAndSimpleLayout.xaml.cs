/*
 * Builds the page in code: a back button bound to the view model's back command, above a list of
 * its product reviews.
 */
using DalvoZo.Core.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed class CustomerProductReviewsPage : BaseContentPage<CustomerProductReviewsPageViewModel>
    {
        private Grid PageGrid;
        private Grid NavigationBar;

        public CustomerProductReviewsPage()
        {
            InitializeComponent();

            // The bindings created above look up their properties by name on this view model once
            // it becomes the binding context.
            BindingContext = ViewModel;
        }

        private void InitializeComponent()
        {
            var backButton = new Button { Text = "Back" };
            backButton.SetBinding(Button.CommandProperty, nameof(CustomerProductReviewsPageViewModel.BackCommand));

            NavigationBar = new Grid();
            NavigationBar.Children.Add(backButton);

            var reviewsView = new CollectionView();
            reviewsView.SetBinding(ItemsView.ItemsSourceProperty, nameof(CustomerProductReviewsPageViewModel.ProductReviews));

            PageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            PageGrid.Children.Add(NavigationBar, 0, 0);
            PageGrid.Children.Add(reviewsView, 0, 1);

            Content = PageGrid;
        }
    }
}
