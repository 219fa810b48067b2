using DalvoZo.Core.ViewModels.SideMenu;

namespace DalvoZo.Core.Views.SideMenu
{
    public sealed partial class StoresPage : BaseContentPage<StoresPageViewModel>
    {
    }
}
