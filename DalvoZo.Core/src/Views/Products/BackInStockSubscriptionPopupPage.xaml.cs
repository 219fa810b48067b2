/*
 * Code-behind for a Community Toolkit popup that loads its compiled XAML and binds it to a new
 * back-in-stock subscription view model.
 */
using DalvoZo.Core.Helpers;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class BackInStockSubscriptionPopupPage : Popup
    {
        public BackInStockSubscriptionPopupPage()
        {
            InitializeComponent();
            // Each popup instance creates its own view model, which becomes the source for the
            // XAML's bindings.
            BindingContext = new BackInStockSubscriptionPopupViewModel();
        }
    }
}
