/*
 * Handles a tap on a category row. It ignores empty selections, clears the list's highlight, and
 * clears the HasData flag on every entry of both the category and accessory product collections.
 * It then flags the tapped category, switches the view model to Categories mode and hands the
 * category to the view model.
 */
using AutoMapper;
using DalvoZo.Core.Controllers;
using DalvoZo.Core.Helpers.Enums;
using DalvoZo.Core.Infrastructure.Partials;
using DalvoZo.Core.InputModels.Products;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Renderers;
using DalvoZo.Core.ViewModels.Products;
using DalvoZo.Core.Views.Products.Cells;
using CircularProgressBar;
using Rg.Plugins.Popup.Extensions;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ListView = Xamarin.Forms.ListView;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class SearchProductsPage : BaseContentPage<SearchProductsPageViewModel>
    {
        public SearchProductsPage() => InitializeComponent();



        private async void productCategoriesListview_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Models.Categories.CategoryModel categoryModel = e.SelectedItem as Models.Categories.CategoryModel;

            // Resetting SelectedItem below raises ItemSelected again with a null item, and this
            // check ends that second call.
            if (categoryModel is null)
                return;

            ((ListView)sender).SelectedItem = null;

            (from a in ViewModel.CategoriesProducts
             where a.HasData
             select a).ToList().ForEach(a => a.HasData = false);

            (from a in ViewModel.AccessoriesProducts
             where a.HasData
             select a).ToList().ForEach(a => a.HasData = false);

            // This is set after both collections are cleared, so the tapped category keeps its
            // flag.
            categoryModel.HasData = true;

            // The mode is set before the call below, so the view model is already in Categories
            // mode when it handles the selection.
            ViewModel.SelectedProductsType = ProductsTypeEnum.Categories;

            ViewModel.OnCategoriesProductsSelect(categoryModel);
        }
    }
}
