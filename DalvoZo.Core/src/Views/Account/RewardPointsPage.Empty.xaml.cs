using DalvoZo.Core.Enums.Customers;
using DalvoZo.Core.Extensions;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class RewardPointsPage : BaseContentPage<RewardPointsPageViewModel>
    {
    }
}
