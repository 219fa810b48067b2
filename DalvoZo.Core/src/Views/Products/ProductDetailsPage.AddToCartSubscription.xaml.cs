/*
 * Shows a product-added toast on the top page for each AddToCart message the details view model
 * sends while this page is subscribed. The page subscribes when its binding context changes and
 * each time it appears, and unsubscribes when it disappears. A new binding context is also
 * registered for disposal, and its initialization is started without awaiting.
 */
using System;
using System.Linq;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        protected override void OnBindingContextChanged()
        {
            SubscribeAddToCart();

            base.OnBindingContextChanged();

            BindingContext?.DisposeWith(base.Disposables);
            BindingContext?.InitializeAsync(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SubscribeAddToCart();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<ProductDetailsPageViewModel, bool>(this, "AddToCart");
            base.OnDisappearing();
        }

        private void SubscribeAddToCart()
        {
            // Unsubscribing first keeps a single handler when both the binding change and
            // OnAppearing subscribe, so one message shows one toast; the bool payload is ignored.
            MessagingCenter.Unsubscribe<ProductDetailsPageViewModel, bool>(this, "AddToCart");
            MessagingCenter.Subscribe<ProductDetailsPageViewModel, bool>(this, "AddToCart",
                (s, scroll) =>
                {
                    Page currentPage = Navigation.NavigationStack.Last();
                    currentPage.DisplayToastAsync("Product added to the cart!", 1000);
                });
        }
    }
}
