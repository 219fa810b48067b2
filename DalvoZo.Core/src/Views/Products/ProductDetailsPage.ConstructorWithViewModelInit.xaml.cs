/*
 * Sets up the product details page: the constructor creates a view model, loads the XAML, links
 * page and view model, binds them, and forwards carousel taps to the view model's command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.ViewModels.Products;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        public ProductDetailsPage()
            : base()
        {
            Init();
        }

        private void Init()
        {
            this.ViewModel = new ProductDetailsPageViewModel();

            InitializeComponent();
            this.ViewModel.Parrent = this;
            this.Parrent = this;

            BindingContext = this.ViewModel;

            // This runs after InitializeComponent because that call assigns the XAML-named
            // CarouselProducts field, which is null before it.
            this.CarouselProducts.ViewModel.CarouselItemTapped = this.ViewModel.CarouselProductTappedCommand;
        }
    }
}
