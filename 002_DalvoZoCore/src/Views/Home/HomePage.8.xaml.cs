using DalvoZo.Core.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class HomePage : BaseContentPage<HomePageViewModel>
    {
    }
}
