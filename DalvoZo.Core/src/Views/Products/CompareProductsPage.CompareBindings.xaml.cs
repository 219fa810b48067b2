/*
 * Binds the page's two bindable layouts to the product and header lists, once the controls exist.
 */
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class CompareProductsPage : BaseContentPage<CompareProductsPageViewModel>
    {
        public CompareProductsPage()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because the named layouts are only
            // assigned when the XAML loads.
            ApplyCompareBindings();
        }

        private void ApplyCompareBindings()
        {
            CompareProducts.SetBinding(BindableLayout.ItemsSourceProperty, "CompareProducts.Products");
            CompareProductsHeaders.SetBinding(BindableLayout.ItemsSourceProperty, "CompareProducts.Headers", BindingMode.TwoWay);
        }
    }
}
