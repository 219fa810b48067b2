/*
 * Declares the home page constructors: one without arguments and one that hands navigation
 * arguments to the base page. Both only load the XAML.
 */
using DalvoZo.Core.Enums.Categories;
using DalvoZo.Core.Enums.Manufacturers;
using DalvoZo.Core.Enums.Media;
using DalvoZo.Core.ExtensionMethods;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.Responses.Categories;
using DalvoZo.Core.Responses.Manufacturers;
using DalvoZo.Core.Services.Navigation.Arguments;
using DalvoZo.Core.Services.Principal;
using DalvoZo.Core.Services.Stores;
using DalvoZo.Core.ViewModels.Home;
using DalvoZo.Core.Views.BaseViews;
using DalvoZo.Core.Views.Catalog.Categories;
using DalvoZo.Core.Views.Catalog.Products;
using DalvoZo.Core.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class HomePage : BaseContentPage<HomePageViewModel>
    {
        public HomePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The navigation arguments are handled by the base page constructor, not here.
        /// </summary>
        public HomePage(INavigationArgs parameters) : base(parameters)
        {
            InitializeComponent();
        }
    }
}
