/*
 * Loads the customer's product reviews when the page initialises, running that load at the same
 * time as the base initialisation. Selecting a review opens its product's details page. Any
 * failure while loading is swallowed, so the list simply stays as it was, which is null before the
 * first successful load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using DalvoZo.Core.ApiClient.Services.Product;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed class CustomerProductReviewsPageViewModel : BaseViewModel
    {
        private readonly IProductApiService productApiService;

        private ObservableRangeCollection<CustomerProductReviewModel> productReviews;

        public CustomerProductReviewsPageViewModel(IProductApiService productApiService) : base(true)
        {
            this.productApiService = productApiService;
        }

        public ObservableRangeCollection<CustomerProductReviewModel> ProductReviews
        {
            get => productReviews;
            set
            {
                productReviews = value;
                OnPropertyChanged("ProductReviews");
            }
        }

        public IAsyncCommand<CustomerProductReviewModel> ItemSelectedCommand => new AsyncCommand<CustomerProductReviewModel>(ItemSelectedAsync);

        public override async Task InitializeAsync()
        {
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                FetchProductReviewsAsync()
            });
        }

        /// <summary>
        /// A null selection does nothing. Otherwise navigation uses only the review's ProductId.
        /// </summary>
        private static async Task ItemSelectedAsync(CustomerProductReviewModel customerProductReview)
        {
            if (customerProductReview == null)
            {
                return;
            }

            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(customerProductReview.ProductId), true);
        }

        private async Task FetchProductReviewsAsync()
        {
            try
            {
                // The status code is discarded, so a failed call is detected only by a null or
                // empty result. The argument passed is 0.
                var (_, reviews) = await productApiService.GetCustomerProductReviewsAsync(0);

                // With no reviews, ProductReviews is left untouched instead of being set to an
                // empty collection.
                if (reviews == null || reviews.ProductReviews.Count <= 0)
                {
                    return;
                }

                // Each review DTO is mapped on its own, with explicit source and destination
                // types, and the results are wrapped in a new collection that replaces the old
                // one.
                var customerReviews = reviews.ProductReviews.Select(review => App.Mapper.Map<Core.ApiClient.Dtos.Catalog.CustomerProductReviewModelDto, CustomerProductReviewModel>(review)).ToList();
                ProductReviews = new ObservableRangeCollection<CustomerProductReviewModel>(customerReviews);
            }
            catch
            {
                // ignore
            }
        }
    }
}
