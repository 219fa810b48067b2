/*
 * Collects a star rating, title and body for one product review and posts it through
 * IProductApiService. InitializeAsync loads the product details for ProductId, which the caller
 * must set first. The five star commands only set ReviewRating. SubmitCommand checks the three
 * fields, sends the review against the loaded product's Id, then closes the page or shows a toast.
 * Errors are sorted by type: CustomException messages reach the user as written, and anything else
 * becomes the generic message.
 */
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Services.Product;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Products;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace DalvoZo.Core.ViewModels.Products
{
    public sealed class AddProductReviewPageViewModel : BaseViewModel
    {
        #region Private Members

        private readonly IProductApiService productApiService;

        /// <summary>
        /// Filled only by FetchProductAsync; it stays null if the fetch returns no data or throws.
        /// </summary>
        private ProductDetailsModel productDetailsModel;
        private string reviewTitle;
        private string reviewBody;
        private int reviewRating;

        #endregion

        #region Constructors

        public AddProductReviewPageViewModel(IProductApiService productApiService) : base(true)
        {
            this.productApiService = productApiService;
            // Starts at 5, so the fifth star is selected until the user picks another one.
            ReviewRating = 5;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of these properties builds a new AsyncCommand. Each star handler sets
        /// ReviewRating to a fixed value from 1 to 5 and completes synchronously.
        /// </summary>
        public IAsyncCommand FirstRatingStarCommand => new AsyncCommand(FirstRatingStarPressedAsync);
        public IAsyncCommand SecondRatingStarCommand => new AsyncCommand(SecondRatingStarPressedAsync);
        public IAsyncCommand ThirdRatingStarCommand => new AsyncCommand(ThirdRatingStarPressedAsync);
        public IAsyncCommand FourthRatingStarCommand => new AsyncCommand(FourthRatingStarPressedAsync);
        public IAsyncCommand FifthRatingStarCommand => new AsyncCommand(FifthRatingStarPressedAsync);
        public IAsyncCommand SubmitCommand => new AsyncCommand(SubmitPressedAsync);

        #endregion

        #region Properties

        /// <summary>
        /// Must be set before InitializeAsync runs, because FetchProductAsync receives its value at
        /// that moment.
        /// </summary>
        public int ProductId { get; set; }

        public ProductDetailsModel ProductDetailsModel
        {
            get => productDetailsModel;
            private set
            {
                productDetailsModel = value;
                OnPropertyChanged(nameof(ProductDetailsModel));
            }
        }

        public string ReviewTitle
        {
            get => reviewTitle;
            set
            {
                reviewTitle = value;
                OnPropertyChanged(nameof(ReviewTitle));
            }
        }

        public string ReviewBody
        {
            get => reviewBody;
            set
            {
                reviewBody = value;
                OnPropertyChanged(nameof(ReviewBody));
            }
        }

        public int ReviewRating
        {
            get => reviewRating;
            set
            {
                reviewRating = value;
                OnPropertyChanged(nameof(ReviewRating));
            }
        }

        #endregion

        #region Initialization when page appears for the first time

        public override async Task InitializeAsync()
        {
            // The base initialization and the product fetch run concurrently, and the returned
            // task completes once both have finished.
            await Task.WhenAll(new[]
            {
                base.InitializeAsync(),
                FetchProductAsync(ProductId)
            });
        }

        #endregion

        #region Private Helper Methods

        private Task FirstRatingStarPressedAsync()
        {
            ReviewRating = 1;
            return Task.CompletedTask;
        }

        private Task SecondRatingStarPressedAsync()
        {
            ReviewRating = 2;
            return Task.CompletedTask;
        }

        private Task ThirdRatingStarPressedAsync()
        {
            ReviewRating = 3;
            return Task.CompletedTask;
        }

        private Task FourthRatingStarPressedAsync()
        {
            ReviewRating = 4;
            return Task.CompletedTask;
        }

        private Task FifthRatingStarPressedAsync()
        {
            ReviewRating = 5;
            return Task.CompletedTask;
        }

        private async Task SubmitPressedAsync()
        {
            try
            {
                // A zero rating, or a title or body that is null, empty or only whitespace, stops
                // the submit here. The CustomException goes to the catch below, which shows its
                // message in a long toast.
                if (ReviewRating == 0 || string.IsNullOrWhiteSpace(ReviewTitle) || string.IsNullOrWhiteSpace(ReviewBody)) throw new CustomException("Unele câmpuri sunt necompletate");

                // Only AddProductReview carries data; the other collections are sent as empty
                // lists rather than null.
                var addProductReviewModelDto = new ProductReviewsModelDto
                {
                    Items = new System.Collections.Generic.List<ProductReviewModelDto>(),
                    ReviewTypeList = new System.Collections.Generic.List<ReviewTypeModelDto>(),
                    AddAdditionalProductReviewList = new System.Collections.Generic.List<AddProductReviewReviewTypeMappingModelDto>(),
                    AddProductReview = new AddProductReviewModelDto
                    {
                        Title = ReviewTitle,
                        ReviewText = ReviewBody,
                        Rating = ReviewRating
                    }
                };

                // The product id is read from the loaded ProductDetailsModel, not from ProductId,
                // so this step depends on FetchProductAsync having filled that model.
                var response = await productApiService.AddProductReviewAsync(addProductReviewModelDto, productDetailsModel.Id);
                // BadRequest is reported to the user as not being signed in. Any other non-success
                // status shows the generic error, and a success status goes on to close the page.
                if (response.Item1 == HttpStatusCode.BadRequest) throw new CustomException("Trebuie să vă autentificați pentru a trimite o recenzie");
                // Any status outside 200–299 counts as failure. For example, 201 passes, while 404
                // or 500 throws a plain Exception that ends in the generic toast.
                if ((int)response.Item1 < 200 || (int)response.Item1 > 299) throw new Exception();

                // The page is popped before the confirmation toast is shown, so the toast appears
                // over the previous page.
                await Views.Common.MainPagesContainerPage.PopAsync();

                ToastNotificationService.ShortAlert("Recenzia a fost trimisă și este în curs de aprobare");
            }
            catch (Exception exception)
            {
                // Only CustomException messages are shown as written. Every other exception,
                // including ones from the API call or navigation, is replaced by
                // Defaults.GenericErrorMessage.
                switch (exception)
                {
                    case CustomException customException:
                        ToastNotificationService.LongAlert(customException.Message);
                        break;
                    default:
                        ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                        break;
                }
            }
        }

        private async Task FetchProductAsync(int productId)
        {
            try
            {
                var response = await productApiService.GetProductDetailsAsync(productId);
                // A null payload leaves ProductDetailsModel unchanged. The empty catch below
                // swallows any exception, so a failed fetch leaves the page without product
                // details and shows no message.
                if (response.Item2 == null) return;

                var productDetailsModelDto = response.Item2.ProductDetailsModel;
                // Maps the DTO to the UI model through the shared App.Mapper, and the setter
                // raises the change so bindings update.
                ProductDetailsModel = App.Mapper.Map<ProductDetailsModel>(productDetailsModelDto);
            }
            catch { }
        }

        #endregion
    }
}
