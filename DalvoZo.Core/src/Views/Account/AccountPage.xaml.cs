using DalvoZo.Core.Models.Account;
using DalvoZo.Core.ViewModels.Account;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class AccountPage : BaseContentPage<AccountPageViewModel>
    {
    }
}
