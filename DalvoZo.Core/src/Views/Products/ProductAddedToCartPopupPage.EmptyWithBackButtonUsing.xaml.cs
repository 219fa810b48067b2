using DalvoZo.Core.ViewModels.Base;
using DalvoZo.Core.ViewModels.Products;
using DalvoZo.Core.Resources.Helpers.BackButtonService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductAddedToCartPopupPage : BasePopupPage<ProductAddedToCartPopupPageViewModel>
    {
    }
}
