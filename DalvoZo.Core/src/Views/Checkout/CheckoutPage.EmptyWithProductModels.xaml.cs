using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.ViewModels.Checkout;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Checkout
{
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>
    {
    }
}
