using DalvoZo.Core.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account;

[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class WarrantiesPage : BaseContentPage<WarrantiesPageViewModel>
{
}
