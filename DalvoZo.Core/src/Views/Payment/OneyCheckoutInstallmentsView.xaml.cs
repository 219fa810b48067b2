/*
 * When a radio button's checked state changes, the handler asks the checkout view model to save
 * the selected Oney installment.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OneyCheckoutInstallmentsView : ContentView
    {
        public OneyCheckoutInstallmentsView()
        {
            this.InitializeComponent();
        }

        private async void RadioButtonCheckedChangedAsync(object sender, CheckedChangedEventArgs e)
        {
            // The cast throws unless BindingContext is a CheckoutPageViewModel; e.Value is not
            // read, so the save also runs when a button is unchecked.
            await ((ViewModels.Checkout.CheckoutPageViewModel)this.BindingContext).OneySaveSelectedInstallmentAsync();
        }
    }
}
