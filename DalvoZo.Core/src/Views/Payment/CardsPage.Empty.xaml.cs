using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.ViewModels.Payment;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Payment
{
    public sealed partial class CardsPage : BaseContentPage<CardsPageViewModel>
    {
    }
}
