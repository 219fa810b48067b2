/*
 * Opens the products filter screen for a category, manufacturer or search word. Before the XAML
 * loads, it copies these, the current filter group, the change callback and the colours into the
 * view model. After loading, it moves the price slider to the selected range. Checkbox handlers
 * send each change to the view model's FilterItemPressedAsync. The back button also starts the
 * view model's BackPressedAsync.
 */
using System;

using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.ViewModels.Products;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductsFiltersPage : BaseContentPage<ProductsFiltersPageViewModel>
    {
        /// <summary>
        /// Hides the inherited BindingContext with a typed one. The cast throws if the context is
        /// of another type.
        /// </summary>
        private new ProductsFiltersPageViewModel BindingContext => (ProductsFiltersPageViewModel)base.BindingContext;

        public ProductsFiltersPage(int categoryId, int manufacturerId, string searchWord, FilterGroupModel filterGroupModel, 
            EventHandler productsFilterChangedEvent, Color? mainColor = null, Color? secondColor = null, Color? fontColor = null)
        {
            // Takes the selected lower bound when one is set, then the filter's MinPrice, then 0
            // when there is no price filter. For example, with no selection and MinPrice 25, the
            // result is 25.0. The upper bound below follows the same rule with To and MaxPrice.
            var selectedMinPrice = filterGroupModel.PriceRangeFilter?.SelectedPriceRange.From != null ?
                (double)filterGroupModel.PriceRangeFilter.SelectedPriceRange.From.Value : (double)(filterGroupModel.PriceRangeFilter?.MinPrice ?? decimal.Zero);

            var selectedMaxPrice = filterGroupModel.PriceRangeFilter?.SelectedPriceRange.To != null ?
                (double)filterGroupModel.PriceRangeFilter.SelectedPriceRange.To.Value : (double)(filterGroupModel.PriceRangeFilter?.MaxPrice ?? decimal.Zero);

            // Colours that are not passed in fall back to the WhiteColor and PrimaryColor
            // application resources.
            BindingContext.MainColor = mainColor ?? (Color)Application.Current.Resources["WhiteColor"];
            BindingContext.SecondColor = secondColor ?? (Color)Application.Current.Resources["PrimaryColor"];
            BindingContext.FontColor = fontColor ?? (Color)Application.Current.Resources["WhiteColor"];
            BindingContext.FilterGroupModel = filterGroupModel;
            // Manufacturer filtering is enabled only when that filter exists and has at least one
            // item.
            BindingContext.EnableManufacturers = filterGroupModel.ManufacturerFilter != null && filterGroupModel.ManufacturerFilter.ManufacturerFilterItems.Count > 0;
            BindingContext.ProductsFilterChangedEvent = productsFilterChangedEvent;
            BindingContext.CurrentCategoryId = categoryId;
            BindingContext.CurrentManufacturerId = manufacturerId;
            BindingContext.SearchKeyWord = searchWord;
            InitializeComponent();

            ResolveStatusBarHeight();

            // These are set after InitializeComponent, because PriceRangeSlider exists only once
            // the XAML is loaded.
            PriceRangeSlider.LowerValue = selectedMinPrice;
            PriceRangeSlider.UpperValue = selectedMaxPrice;
        }

        protected override bool OnBackButtonPressed()
        {
            if (!(BindingContext is ProductsFiltersPageViewModel productsFiltersPageViewModel))
            {
                return base.OnBackButtonPressed();
            }

            // BackPressedAsync runs on a thread-pool task that is not awaited, so the page goes
            // back without waiting for it.
            _ = System.Threading.Tasks.Task.Run(productsFiltersPageViewModel.BackPressedAsync);
            return base.OnBackButtonPressed();
        }

        private async void OnCheckedChangedAsync(object sender, CheckedChangedEventArgs e)
        {
            if (!(sender is CheckBox checkBox))
            {
                return;
            }

            await BindingContext.FilterItemPressedAsync(checkBox.BindingContext, e.Value);
        }

        private async void OnSaleCheckBoxCheckedChangedAsync(object sender, CheckedChangedEventArgs eventArgs)
        {
            // The on-sale and in-stock boxes pass their filter objects from FilterGroupModel
            // instead of the checkbox's BindingContext.
            await BindingContext.FilterItemPressedAsync(BindingContext.FilterGroupModel.OnSaleFilter, eventArgs.Value);
        }

        private async void InStockCheckBoxCheckedChangedAsync(object sender, CheckedChangedEventArgs eventArgs)
        {
            await BindingContext.FilterItemPressedAsync(BindingContext.FilterGroupModel.InStockFilter, eventArgs.Value);
        }
    }
}
