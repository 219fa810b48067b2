/*
 * Code-behind for the product details page, with its view model type fixed by the base class.
 */
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ViewModels.Products.ProductDetailsPageViewModel>
    {
        public ProductDetailsPage()
        {
            // Builds the compiled XAML layout; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
