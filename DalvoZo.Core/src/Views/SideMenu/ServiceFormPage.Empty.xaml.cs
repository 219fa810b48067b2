using DalvoZo.Core.ViewModels.SideMenu;
using DalvoZo.Core.Views.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class ServiceFormPage : BaseContentPage<ServiceFormPageViewModel>
	{
	}
}
