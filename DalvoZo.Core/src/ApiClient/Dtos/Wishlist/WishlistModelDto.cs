/*
 * The wishlist as the API returns it: its items, shaped as shopping cart items, and a list of
 * warning messages.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;

namespace DalvoZo.Core.ApiClient.Dtos.Wishlist
{
    public sealed record WishlistModelDto : ModelDto
    {
        public List<ShoppingCartItemModelDto> Items { get; set; }
        public List<string> Warnings { get; set; }
    }
}
