/*
 * Gives the product details page a parameterless constructor that only builds the page's XAML
 * layout; the generic base class fixes its view model type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.Resources;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.Extensions;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Common;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Controls;
using Xamarin.Essentials;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Enums;
using DalvoZo.Core.Extensions;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        public ProductDetailsPage()
        {
            // Assigns the page's named XAML elements, so nothing may use them before this call.
            InitializeComponent();
        }
    }
}
