/*
 * Calls the wishlist endpoints: read the wishlist, move an item to the cart, and change or remove
 * a wishlist item. Each method returns the status and DTO pair from BaseApiService.RequestAsync;
 * any exception thrown inside gives ApiDefaults.ClientExceptionStatusCode with a null DTO instead.
 */
namespace DalvoZo.Core.ApiClient.Services.Wishlist
{
    using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
    using DalvoZo.Core.ApiClient.Dtos.Wishlist;
    using DalvoZo.Core.ApiClient.Services.Account;
    using RestSharp;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading.Tasks;
    using ApiDefaults = DalvoZo.Core.ApiClient.ApiDefaults;

    public sealed class WishlistApiService : BaseApiService, IWishlistApiService
    {
        public WishlistApiService(IAccountApiService accountApiService)
            : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode, WishlistModelDto)> GetWishlistAsync(int productImageSize)
        {
            try
            {
                // The image size is sent as the pictureSize query parameter.
                return await this.RequestAsync<WishlistModelDto>(ApiDefaults.GetWishlistEndpoint, Method.Get, queryParameters: new List<QueryParameter>
                {
                    new QueryParameter("pictureSize", productImageSize.ToString(), true)
                });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, AddProductToCartResponse)> AddItemToCartFromWishlistAsync(int productId)
        {
            try
            {
                // The body is an anonymous object whose productId is a string, e.g. "42" for id
                // 42, not a number.
                return await this.RequestAsync<AddProductToCartResponse>(ApiDefaults.AddItemsToCartFromWishlistEndpoint, Method.Put, body: new { productId = $"{productId}" });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, WishlistModelDto)> UpdateWishlistAsync(int productId, int quantity = 0)
        {
            try
            {
                // A quantity of zero or less, the default included, removes the item by sending
                // removefromcart=productId; otherwise the dictionary holds
                // itemquantity{productId}=quantity, e.g. product 7 with quantity 3 gives
                // itemquantity7=3.
                return await this.RequestAsync<WishlistModelDto>(
                    ApiDefaults.UpdateWishlistEndpoint,
                    Method.Post,
                    quantity <= 0
                        ? new Dictionary<string, string>
                        {
                            { "removefromcart", $"{productId}" }
                        }
                        : new Dictionary<string, string>
                        {
                            { $"itemquantity{productId}", $"{quantity}" }
                        });
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
