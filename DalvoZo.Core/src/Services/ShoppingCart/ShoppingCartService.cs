/*
 * Reads the cart item count and adds products to the cart or wishlist through the shopping-cart
 * API. Adding a product loads its details if the caller did not pass them, posts the quantity as a
 * form value, and classifies the failure cases. It then records a conversion event and refreshes
 * the cart and wishlist view models. Those view models are reached through the Detail tabs of the
 * main container page, at positions 2 and 3. On the first add into an empty cart, it can also load
 * the cart carousel.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.ApiClient.Domain.Tracking;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
using DalvoZo.Core.ApiClient.Services.ShoppingCart;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.Services.Products;
using DalvoZo.Core.Services.Tracking;
using DalvoZo.Core.ViewModels.Cart;
using static DalvoZo.Core.Views.Common.MainPagesContainerPage;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.Services.ShoppingCart
{
    public sealed class ShoppingCartService : IShoppingCartService
    {
        private readonly IFacebookConversionsService _facebookConversionsService;
        private readonly IProductService _productService;
        private readonly IShoppingCartApiService shoppingCartApiService;

        public ShoppingCartService(IFacebookConversionsService facebookConversionsService,
            IProductService productService,
            IShoppingCartApiService shoppingCartApiService)
        {
            _facebookConversionsService = facebookConversionsService;
            _productService = productService;
            this.shoppingCartApiService = shoppingCartApiService;
        }

        /// <summary>
        /// Fails unless the status is 200 OK with a body, and substitutes an empty count model if
        /// the mapping yields null.
        /// </summary>
        public async Task<ShoppingCartItemsCountModel> GetShoppingCartItemsCountAsync()
        {
            var (responseCode, shoppingCartItemsCountModelDto) =
                await shoppingCartApiService.GetShoppingCartItemsCountAsync();

            if (responseCode != HttpStatusCode.OK ||
                (shoppingCartItemsCountModelDto == null))
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return App.Mapper.Map<ShoppingCartItemsCountModel>(shoppingCartItemsCountModelDto) ??
                   new ShoppingCartItemsCountModel();
        }

        public async Task AddProductToCartAsync(int productId,
            ShoppingCartType shoppingCartType,
            int quantity = 1,
            ProductDetailsModel productDetailsModel = null,
            bool fetchShoppingCartCarousel = true)
        {
            // Details are fetched only when the caller did not supply them, which saves a request
            // when they are already loaded.
            if (productDetailsModel == null)
            {
                productDetailsModel = await _productService.GetProductDetailsAsync(productId);
            }

            var enteredQuantity = productDetailsModel.AddToCart.EnteredQuantity;

            // The key embeds the product id, and the value is the larger of the requested quantity
            // and the entered quantity. For example, quantity 1 with EnteredQuantity 3 sends "3",
            // while quantity 5 sends "5".
            var formValues = new System.Collections.Generic.Dictionary<string, string>
            {
                [$"addtocart_{productDetailsModel.Id}.EnteredQuantity"] =
                    $"{(quantity > enteredQuantity ? quantity : enteredQuantity)}"
            };

            var (responseCode, addProductToCartResponse) =
                await shoppingCartApiService.AddProductToCartAsync(productId, shoppingCartType, formValues);

            // An explicit Success of false or a BadRequest gets the specific message. The property
            // pattern does not match null, so a null response falls through to the generic check
            // below.
            if (responseCode == HttpStatusCode.BadRequest ||
                addProductToCartResponse is { Success: false })
            {
                throw new CustomException("Produsul nu a fost adăugat în coșul de cumpărături");
            }

            if (responseCode != HttpStatusCode.OK ||
                (addProductToCartResponse == null))
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            // Tracks the id of the first cart line for this product. If no line matches, the
            // null-conditional passes null as the id.
            await _facebookConversionsService.TrackEventAsync(ApiConversionsEventType.AddToCart,
                addProductToCartResponse.Model.Items.FirstOrDefault(i =>
                        i.ProductId == productId)
                    ?.Id.ToString());

            // The casts depend on tab 2 holding a NavigationPage whose root binds to the cart view
            // model, and tab 3 the wishlist one, or they throw InvalidCastException.
            var shoppingCartPageVm =
                (ShoppingCartPageViewModel)((NavigationPage)ContainerPage.Detail.Children[2]).RootPage.BindingContext;

            var wishlistPageVm =
                (WishlistPageViewModel)((NavigationPage)ContainerPage.Detail.Children[3]).RootPage.BindingContext;

            // This is captured before refreshing, and the flag is true only when the list existed
            // and was empty, meaning the cart was empty before this add. A null list gives false.
            var previousShoppingCartItemsVmValue = shoppingCartPageVm.ShoppingCartItems;
            var shoppingCartItemsVmIsNotSet = previousShoppingCartItemsVmValue != null &&
                                              previousShoppingCartItemsVmValue.Count == 0;

            // The gift, cart and wishlist fetches run concurrently, and the carousel check below
            // waits for all of them.
            await Task.WhenAll(
                shoppingCartPageVm.FetchAvailableGiftsAsync(),
                shoppingCartPageVm.FetchShoppingCartItemsAsync(),
                wishlistPageVm.FetchWishlistItemsAsync(false)
            );

            // The carousel is loaded only when this add turned an empty cart into a non-empty one
            // and the caller allowed it.
            if (shoppingCartPageVm.ShoppingCartItems.Count > 0 &&
                shoppingCartItemsVmIsNotSet &&
                fetchShoppingCartCarousel)
            {
                shoppingCartPageVm.CarouselCartJCarousels =
                    new ObservableRangeCollection<Models.SevenSpikes.JCarouselModel>(
                        await shoppingCartPageVm.FetchWidgetZoneJCarouselsAsync(
                            PublicWidgetZones.CarouselCart));
                // Shows the first carousel if any were returned, otherwise null.
                shoppingCartPageVm.CarouselCartJCarouselModel =
                    shoppingCartPageVm.CarouselCartJCarousels != null &&
                    shoppingCartPageVm.CarouselCartJCarousels.Count > 0
                        ? shoppingCartPageVm.CarouselCartJCarousels[0]
                        : null;
            }

            // The busy flags are cleared only on this path, after every refresh; an exception
            // thrown earlier leaves them as they were.
            shoppingCartPageVm.IsBusy = false;
            wishlistPageVm.IsBusy = false;
        }
    }
}
