using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.ViewModels.Products;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
    }
}
