namespace DalvoZo.Core.Views.Products
{
    using DalvoZo.Core.ViewModels.Products;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductsPage : BaseContentPage<ProductsPageViewModel>
    {
    }
}
