using DalvoZo.Core.Domain;
using DalvoZo.Core.Views.Shared;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using XF = Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class ProductAddedToCartPopupPage : BasePopupPage<ProductAddedToCartPopupPageViewModel>
    {

    }
}
