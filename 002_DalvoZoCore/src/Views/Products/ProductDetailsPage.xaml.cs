using DalvoZo.Core.Controls;
using DalvoZo.Core.Domain;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
    }
}
