using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        
    }
}
