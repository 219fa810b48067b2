using System.Timers;
using DalvoZo.Core.Extensions;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Services.Menu;
using DalvoZo.Core.ViewModels.Home;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class HomePage : BaseContentPage<HomePageViewModel>
    {
    }
}
