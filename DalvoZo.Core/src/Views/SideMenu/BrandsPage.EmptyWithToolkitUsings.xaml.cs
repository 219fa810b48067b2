using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.ViewModels.SideMenu;
using DalvoZo.Core.ViewModels.SideMenu.Subcategories;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;

using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class BrandsPage : BaseContentPage<BrandsPageViewModel>
    {
    }
}
