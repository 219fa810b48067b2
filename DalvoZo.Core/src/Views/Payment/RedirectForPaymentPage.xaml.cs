/*
 * Shows server-supplied payment form HTML in a web view, and closes the page when the web view
 * navigates to an http URL containing "barber". The constructor loads the HTML and attaches the
 * two navigation handlers. Navigating sets CloseView, and Navigated reads it to pop the page, then
 * either shows a toast (retry) or opens the order-placed page. Leaving the page before CloseView
 * is set shows a toast saying the order awaits payment.
 */
#region

using System;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels.Payment;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace DalvoZo.Core.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class
        RedirectForPaymentPage : BaseContentPage<RedirectForPaymentPageViewModel>
    {
        private readonly IToastNotificationService toastNotificationService;

        /// <summary>
        /// Retry of an order's payment: the server's payment form HTML, shown as a retry.
        /// </summary>
        public RedirectForPaymentPage(string content) : this(content, 0, 0, false, true)
        {
        }

        /// <summary>
        /// Optional arguments give a normal checkout: switch to the shopping cart tab afterwards,
        /// not a retry.
        /// </summary>
        public RedirectForPaymentPage(string content, int orderId, decimal orderSubtotal,
            bool goToShoppingCart = true, bool isRetrying = false)
        {
            IsRetrying = isRetrying;
            // On retry these fields keep their defaults, because NavigatedAsync returns before
            // reading them.
            if (!isRetrying)
            {
                OrderId = orderId;
                OrderSubtotal = orderSubtotal;
                GoToShoppingCart = goToShoppingCart;
            }

            var actionIndex = content.IndexOf("action=", StringComparison.Ordinal);
            if (actionIndex != -1)
            {
                // Skips the seven characters of "action=" and keeps everything up to the next ">",
                // then removes quotes: for example, action="/pay"> gives /pay.
                var paymentPageContent = content.Substring(actionIndex + 7, content.Length - (actionIndex + 7));
                PaymentPage = paymentPageContent.Substring(0, paymentPageContent.IndexOf(">", StringComparison.Ordinal))
                    .Replace("\"", "")
                    .Trim();
            }

            InitializeComponent();
            ResolveStatusBarHeight();
            toastNotificationService = DependencyService.Resolve<IToastNotificationService>();

            RedirectWebView.Source = new HtmlWebViewSource { Html = content };
            RedirectWebView.Navigating += Navigating;
            RedirectWebView.Navigated += NavigatedAsync;
        }

        private bool IsRetrying { get; set; }
        private string PaymentPage { get; }
        private int OrderId { get; }
        private decimal OrderSubtotal { get; }

        private bool CloseView { get; set; }
        private bool GoToShoppingCart { get; }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (!CloseView)
            {
                toastNotificationService.LongAlert("Comanda nu va fi procesată până la achitarea plății comenzii");
            }
        }

        private void Navigating(object sender, EventArgs e)
        {
            if (!(e is WebNavigatingEventArgs webNavigatingEventArgs))
            {
                return;
            }

            var url = webNavigatingEventArgs.Url;

            // The "http" prefix check ignores case, but "barber" must match exactly.
            if (url.StartsWith("http", StringComparison.CurrentCultureIgnoreCase) &&
                url.Contains("barber"))
            {
                CloseView = true;
            }
        }

        /// <summary>
        /// Exceptions are swallowed because an async void event handler has no caller to report
        /// them to.
        /// </summary>
        private async void NavigatedAsync(object sender, EventArgs e)
        {
            try
            {
                if (!CloseView)
                {
                    return;
                }

                // This page is popped first, so the order-placed page replaces it instead of
                // stacking above it.
                await MainPagesContainerPage.PopAsync();
                if (IsRetrying)
                {
                    toastNotificationService.LongAlert("Plata a fost actualizată cu succes");
                    return;
                }

                if (GoToShoppingCart)
                {
                    MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.ShoppingCart;
                }

                await MainPagesContainerPage.PushAsync(new OrderPlacedPage(OrderId, OrderSubtotal));
            }
            catch
            {
                // Ignored
            }
        }
    }
}
