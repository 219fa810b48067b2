using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.Models.Stores;
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WishlistPage : BaseContentPage<WishlistPageViewModel>
    {
    }
}
