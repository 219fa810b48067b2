/*
 * Holds two counts: items in the shopping cart and items in the wishlist.
 */
namespace DalvoZo.Core.Models.ShoppingCart;

public sealed class ShoppingCartItemsCountModel : SimpleModel
{
    public int ShoppingCartItemsCount { get; set; }
    public int WishlistItemsCount { get; set; }
}
