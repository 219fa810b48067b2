/*
 * Result of adding a product to the cart: a success flag, the cart model, and error messages.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public sealed record AddProductToCartResponse : BaseDto
    {
        public bool Success { get; set; }
        public ShoppingCartModelDto Model { get; set; }
        public List<string> Errors { get; set; }
    }
}
