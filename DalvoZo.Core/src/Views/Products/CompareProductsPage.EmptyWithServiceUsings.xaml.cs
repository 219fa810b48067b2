using Autofac;
using DalvoZo.Core.Extensions;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Controls;
using DalvoZo.Core.ViewModels.Products;
using DalvoZo.Services.Services.MenuNavigationService;
using DalvoZo.Services.Services.MenuService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CompareProductsPage : BaseContentPage<CompareProductsPageViewModel>
    {
    }
}
