/*
 * Confirms a placed order: it fills the view model with the order id and contest eligibility, pads
 * content below the status bar, and requests a store review on leaving.
 */
using DalvoZo.Core.ViewModels.Orders;
using Plugin.StoreReview;
using System;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderPlacedPage : BaseContentPage<OrderPlacedPageViewModel>
    {
        public OrderPlacedPage(int orderId, decimal orderSubtotal)
        {
            var vm = (OrderPlacedPageViewModel) BindingContext;
            vm.OrderId = orderId;
            // Inclusive threshold: if ContestSignUpValue were 50, a subtotal of exactly 50 counts
            // as signed up.
            vm.IsContestSignedUpOrder = orderSubtotal >= App.ContestSignUpValue;

            InitializeComponent();
            ResolveStatusBarHeight();
        }

        protected override void ResolveStatusBarHeight()
        {
            // Top padding is 6 plus the status bar height, so a 24-unit bar gives 30.
            PageScrollView.Padding = new Xamarin.Forms.Thickness(16, 6 + App.StatusBarHeight, 16, 16);
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                // Failures are swallowed because an exception escaping this async void handler
                // would go unobserved and could crash the app.
                await CrossStoreReview.Current.RequestReview(false);
            }
            catch { }
        }
    }
}
