/*
 * Declares the shopping cart calls: adding a product to a cart of a given type, changing checkout
 * attributes, updating the cart, applying or removing a discount coupon, and reading the cart or
 * its item count. The body and parameter arguments are untyped objects or string dictionaries, and
 * most of the calls return a ShoppingCartModelDto.
 */
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.ShoppingCart
{
    public interface IShoppingCartApiService
    {
        /// <summary>
        /// shoppingCartType selects the target cart, and body is an untyped object sent with the
        /// request.
        /// </summary>
        public Task<(HttpStatusCode, AddProductToCartResponse)> AddProductToCartAsync(int productId, ShoppingCartType shoppingCartType, object body);

        public Task<(HttpStatusCode, CheckoutAttributeChangeResponse)> CheckoutAttributeChangeAsync(Dictionary<string, string> parameters);

        public Task<(HttpStatusCode, ShoppingCartModelDto)> UpdateCartAsync(object body);

        public Task<(HttpStatusCode, ShoppingCartModelDto)> ApplyDiscountCouponAsync(string discountCouponCode, Dictionary<string, string> parameters);

        public Task<(HttpStatusCode, ShoppingCartModelDto)> RemoveDiscountCoupon(Dictionary<string, string> parameters);

        public Task<(HttpStatusCode, ShoppingCartModelDto)> GetShoppingCartAsync(int imageSize);

        public Task<(HttpStatusCode, ShoppingCartItemsCountModelDto)> GetShoppingCartItemsCountAsync();
    }
}
