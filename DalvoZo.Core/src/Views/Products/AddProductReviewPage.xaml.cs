/*
 * Builds a compiled XAML page for reviewing one product, handing the product id to the view model
 * before the layout loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class AddProductReviewPage : BaseContentPage<ViewModels.Products.AddProductReviewPageViewModel>
    {
        /// <summary>
        /// The cast needs BindingContext to already hold this view model type, since the id is set
        /// before InitializeComponent runs.
        /// </summary>
        public AddProductReviewPage(int productId)
        {
            ((ViewModels.Products.AddProductReviewPageViewModel)BindingContext).ProductId = productId;
            InitializeComponent();
            ResolveStatusBarHeight();
        }
    }
}
