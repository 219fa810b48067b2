/*
 * The number of items in the shopping cart and in the wishlist.
 */
namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public sealed record ShoppingCartItemsCountModelDto : ModelDto
    {
        public int ShoppingCartItemsCount { get; set; }
        public int WishlistItemsCount { get; set; }
    }
}
