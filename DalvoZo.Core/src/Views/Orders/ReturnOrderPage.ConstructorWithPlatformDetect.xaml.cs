/*
 * Code-behind for the return order page, with XAML compiled ahead of time and a base class typed
 * to ReturnOrderPageViewModel.
 */
using DalvoZo.Core.Models.GuestReturnRequest;
using DalvoZo.Core.Services.PlatformDetect;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ReturnOrderPage : BaseContentPage<ReturnOrderPageViewModel>
    {
        public ReturnOrderPage()
        {
            // Builds the controls declared in the page's XAML; they exist only after this call.
            InitializeComponent();
        }
    }
}
