/*
 * Lists the navigation bar pages in order, with Home at 0 and the rest counting up.
 */
namespace DalvoZo.Core.Domain
{
    public enum NavigationBarPage
    {
        Home = 0,
        SearchProducts,
        ShoppingCart,
        Wishlist,
        Account
    }
}
