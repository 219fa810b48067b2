using DalvoZo.Core.ViewModels.Cart;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
    }
}
