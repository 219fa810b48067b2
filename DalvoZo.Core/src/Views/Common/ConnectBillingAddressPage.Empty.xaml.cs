using DalvoZo.Core.Extensions;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ConnectBillingAddressPage : BaseContentPage<ConnectBillingAddressPageViewModel>
    {
    }
}
