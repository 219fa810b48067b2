/*
 * Handles the shopping cart page's button clicks. Placing an order shows a loading indicator while
 * the view model places the order, and closes the page only when an order id comes back. Two
 * buttons open a popup bound to a view model from the factory, and refresh the cart through this
 * page's view model only when the popup returns true. Every non-empty handler catches exceptions
 * through a logging filter and shows a generic error text.
 */
using DalvoZo.Core.ViewModels.Cart;
using DalvoZo.Core.ViewModels.Tasks;
using DalvoZo.Core.Views.Popups.General;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        #region Ctor

        public ShoppingCartPage() : base()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        private async void PlaceOrderButton_Clicked(object sender, System.EventArgs e)
        {
            // Declared outside the try so the finally block can dispose it; it stays null if
            // showing the indicator throws.
            IDisposable loadDispose = null;
            try
            {
                loadDispose = ShowLoadingProcess("Please wait, we are processing your request");
                await Task.Delay(3000);
                var result = await ViewModel.PlaceOrderAsync();
                // A null result and an order id of 0 are both treated as a failed order, so the
                // page stays open.
                if (result == null || result.OrderId == 0)
                {
                    ErrorAlert(TextManager.GetText("Common.TechError.Text"));
                    return;
                }
                Close(Refresh());
            }
            catch (Exception ex) when (LogException(nameof(PlaceOrderButton_Clicked), ex))
            {
                // Runs only when LogException returns true from the filter; otherwise the
                // exception is not caught here.
                ErrorAlert(TextManager.GetText("Common.TechError.Text"));
            }
            finally
            {
                // Removes the loading indicator on every path, including the early return after a
                // failed order.
                loadDispose?.Dispose();
            }
        }

        private void ContinueShoppingButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                Close(Refresh());
            }
            catch (Exception ex) when (LogException(nameof(ContinueShoppingButton_Clicked), ex))
            {
                ErrorAlert(TextManager.GetText("Common.TechError.Text"));
            }
        }

        private async void CheckoutAttributesButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                var vm = await ViewModelFactory.CreateAsync<ProductCheckoutAttributesControlViewModel>(ViewModel.CheckoutAttributes);
                var view = new ProductCheckoutAttributesControl(vm);
                var result = await ShowPageAsync<ProductCheckoutAttributesControl>(view);
                // A null or non-bool result counts as not confirmed, so the cart is left
                // unchanged.
                if ((result as bool?) is true)
                {
                    // The popup's view model is linked to this page's view model before the cart
                    // is updated.
                    vm.Page = ViewModel;
                    await ViewModel.UpdateShoppingCartAsync();
                }
            }
            catch (Exception ex) when (LogException(nameof(CheckoutAttributesButton_Clicked), ex))
            {
                ErrorAlert(TextManager.GetText("Common.TechError.Text"));
            }
        }

        private async void EditDeliveryMethodButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                var vm = await ViewModelFactory.CreateAsync<ShippingMethodControlViewModel>();
                var view = new ShippingMethodControl(vm);
                var result = await ShowPageAsync<ShippingMethodControl>(view);
                if ((result as bool?) is true)
                {
                    vm.Page = ViewModel;
                    await ViewModel.UpdateShoppingCartAsync();
                }
            }
            catch (Exception ex) when (LogException(nameof(EditDeliveryMethodButton_Clicked), ex))
            {
                ErrorAlert(TextManager.GetText("Common.TechError.Text"));
            }

        }

        private void AddDiscountButton_Clicked(object sender, EventArgs e)
        {

        }

        #endregion
    }
}
