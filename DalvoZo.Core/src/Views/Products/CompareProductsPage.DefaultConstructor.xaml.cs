/*
 * Gives the compiled-XAML compare page, typed on CompareProductsPageViewModel through its base, a
 * parameterless constructor.
 */
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CompareProductsPage : BaseContentPage<CompareProductsPageViewModel>
    {
        public CompareProductsPage ()
        {
			// Builds the controls declared in the page's XAML; skipping this leaves the page
			// empty.
			InitializeComponent();
        }
    }
}
