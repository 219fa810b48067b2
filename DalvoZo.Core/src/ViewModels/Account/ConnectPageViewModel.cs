/*
 * Backs the Connect page: InitializeAsync builds the content URL from the API base address. Three
 * public methods pass a subscription id to the product service to cancel renewal, resume renewal
 * or retry payment. Cancelling and resuming report success with a toast, and a retried payment
 * swaps the current page for a payment redirect page. All three share one error path:
 * CustomException messages show as long toasts, anything else as the generic short toast,
 * dispatched to the main thread.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Services.Products;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Payment;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed class ConnectPageViewModel : BaseViewModel
    {
        readonly IProductService productService;
        string url;

        public ConnectPageViewModel(IProductService productService)
            : base(true)
        {
            this.productService = productService;
        }

        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                OnPropertyChanged("Url");
            }
        }

        public override async Task InitializeAsync()
        {
            IsBusy = true;
            await base.InitializeAsync();
            // Relative resolution against the base URI replaces the last path segment unless the
            // base ends with a slash, and the onlyContent query is kept in the result.
            Url = new Uri(new Uri(ApiDefaults.BaseApiUrl), $"{Defaults.ConnectPageSeName}?onlyContent").ToString();
            IsBusy = false;
        }

        public async Task CancelResubscribeAsync(int subscriptionId)
        {
            try
            {
                await productService.CancelResubscribeAsync(subscriptionId);
                ToastNotificationService.LongAlert("Reînnoirea abonamentului a fost oprită");
            }
            catch (Exception exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Only CustomException messages reach the user; every other exception shows
                    // the generic message.
                    if (exception is CustomException customException)
                        ToastNotificationService.LongAlert(customException.Message);
                    else
                        ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                });
            }
        }

        public async Task ContinueResubscribeAsync(int subscriptionId)
        {
            try
            {
                var date = await productService.ContinueResubscribeAsync(subscriptionId);
                // The returned date is written in Romanian with the weekday, the day, the month
                // name and a four-digit year.
                ToastNotificationService.LongAlert($"Abonamentul se va prelungi automat la data de {date.ToString(@"dddd, d MMMM yyyy", new CultureInfo("ro-RO"))}");
            }
            catch (Exception exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (exception is CustomException customException)
                        ToastNotificationService.LongAlert(customException.Message);
                    else
                        ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                });
            }
        }

        public async Task RetrySubscriptionPaymentAsync(int subscriptionId)
        {
            try
            {
                var content = await productService.RetrySubscriptionPaymentAsync(subscriptionId);
                // Popping first means the payment page replaces this page on the stack instead of
                // sitting above it.
                await MainPagesContainerPage.PopAsync(animated: true);
                await MainPagesContainerPage.PushAsync(new RedirectForPaymentPage(content, 0, 0, false, true), animated: true);
            }
            catch (Exception exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (exception is CustomException customException)
                        ToastNotificationService.LongAlert(customException.Message);
                    else
                        ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                });
            }
        }
    }
}
