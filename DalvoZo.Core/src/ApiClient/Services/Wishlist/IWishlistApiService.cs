/*
 * Declares the wishlist calls: loading the wishlist with product images at a given size, moving
 * one product to the cart, and updating a product's quantity, which defaults to 0.
 */
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
using DalvoZo.Core.ApiClient.Dtos.Wishlist;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Wishlist
{
    public interface IWishlistApiService
    {
        public Task<(HttpStatusCode, WishlistModelDto)> GetWishlistAsync(int productImageSize);
        public Task<(HttpStatusCode, AddProductToCartResponse)> AddItemToCartFromWishlistAsync(int productId);
        Task<(HttpStatusCode, WishlistModelDto)> UpdateWishlistAsync(int productId, int quantity = 0);
    }
}
