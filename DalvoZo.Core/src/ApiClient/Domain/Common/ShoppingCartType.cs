/*
 * Tells a shopping cart from a wishlist; no member has value zero, the type's default.
 */
namespace DalvoZo.Core.ApiClient.Domain.Common
{
    public enum ShoppingCartType
    {
        ShoppingCart = 1,
        Wishlist = 2
    }
}
