using DalvoZo.Core.Enums;
using DalvoZo.Core.Models;
using DalvoZo.Core.StoreModels;
using DalvoZo.Core.ViewModels.Payment;
using Plugin.StoreReview;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CardsPage : BaseContentPage<CardsPageViewModel>
    {
    }
}
