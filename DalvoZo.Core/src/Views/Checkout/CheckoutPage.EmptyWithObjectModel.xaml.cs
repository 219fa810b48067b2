using DalvoZo.Core.Extensions;
using DalvoZo.Core.ViewModels.Checkout;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>
    {
    }
}
