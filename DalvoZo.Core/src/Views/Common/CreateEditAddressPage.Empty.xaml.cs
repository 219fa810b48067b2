using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.ViewModels.Common;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CreateEditAddressPage : BaseContentPage<CreateEditAddressPageViewModel>
    {}
}
