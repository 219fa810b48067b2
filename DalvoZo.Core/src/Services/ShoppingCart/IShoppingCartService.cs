/*
 * Gets the cart and wishlist item counts and adds a product to the cart of the given type.
 * Quantity defaults to 1, the details model to null and fetchShoppingCartCarousel to true.
 */
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.ShoppingCart;

namespace DalvoZo.Core.Services.ShoppingCart
{
    public interface IShoppingCartService
    {
        Task<ShoppingCartItemsCountModel> GetShoppingCartItemsCountAsync();
        Task AddProductToCartAsync(int productId, ShoppingCartType shoppingCartType, int quantity = 1, ProductDetailsModel productDetailsModel = null, bool fetchShoppingCartCarousel = true);
    }
}
