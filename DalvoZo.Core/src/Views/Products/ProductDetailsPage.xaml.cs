/*
 * Relays events from the product details view to its view model. The constructor gives the view
 * model the product id before the XAML loads. The handlers forward attribute checkbox changes and
 * the measured height of a carousel title.
 */
using System;
using DalvoZo.Core.Controls;
using DalvoZo.Core.Domain;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        public ProductDetailsPage(int productId)
        {
            ProductId = productId;
            ((ProductDetailsPageViewModel)BindingContext).ProductId = productId;
            InitializeComponent();
            ResolveStatusBarHeight();
        }

        public int ProductId { get; }

        private void OnCheckedChanged(object sender, CheckedChangedEventArgs eventArgs)
        {
            // Only visible controls are forwarded. A change raised by a hidden checkbox is
            // ignored.
            if (sender is VisualElement { IsVisible: true } control)
            {
                ((ProductDetailsPageViewModel)BindingContext).AttributeChanged(control.BindingContext, eventArgs.Value);
            }
        }

        private void ProductsAlsoPurchasedJCarouselsTitleSizeChanged(object sender, EventArgs eventArgs)
        {
            // A height of zero or less, as before layout, is skipped, so the carousels are never
            // sized from an unmeasured label.
            if (sender is Label label && label.Height > 0)
            {
                ((ProductDetailsPageViewModel)BindingContext).AdjustProductsAlsoPurchasedJCarouselsHeight(label.Height);
            }
        }
    }
}
