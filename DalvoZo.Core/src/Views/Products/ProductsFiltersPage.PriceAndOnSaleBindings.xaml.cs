/*
 * Binds the product filter page's expanders, price range slider and on-sale label to its view
 * model in code instead of in XAML. The constructor first builds the XAML tree, then binds each
 * control property to a path under BindingContext, mostly under FilterGroupModel. The slider's
 * bounds and selected range come from the price range filter, and releasing a thumb runs the
 * filter-changed command.
 */
using System.Drawing;
using Autofac;
using DalvoZo.Core.Configurations.IoC;
using DalvoZo.Core.ViewModels.Products;
using DalvoZo.Core.ViewModels.Products.Callbacks;
using DalvoZo.Core.Views.Account;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductsFiltersPage : BaseContentPage<ProductsFiltersPageViewModel>
    {
        public ProductsFiltersPage()
        {
            // Must run first, because it creates the named elements such as PriceRangeSlider that
            // every binding below uses.
            this.InitializeComponent();

			PriceExpander.SetBinding(Xamarin.CommunityToolkit.UI.Views.Expander.CommandProperty, () => BindingContext.BackCommand);
			OnSaleExpander.SetBinding(Xamarin.CommunityToolkit.UI.Views.Expander.CommandProperty, () => BindingContext.ApplyFiltersCommand);
			
			PriceRangeSlider.SetBinding(Xamarin.CommunityToolkit.UI.Views.RangeSlider.MinimumValueProperty, () => BindingContext.FilterGroupModel.PriceRangeFilter.MinPrice);
			PriceRangeSlider.SetBinding(Xamarin.CommunityToolkit.UI.Views.RangeSlider.MaximumValueProperty, () => BindingContext.FilterGroupModel.PriceRangeFilter.MaxPrice);
			PriceRangeSlider.SetBinding(Xamarin.CommunityToolkit.UI.Views.RangeSlider.LowerValueProperty, () => BindingContext.FilterGroupModel.PriceRangeFilter.SelectedPriceRange.From);
			PriceRangeSlider.SetBinding(Xamarin.CommunityToolkit.UI.Views.RangeSlider.UpperValueProperty, () => BindingContext.FilterGroupModel.PriceRangeFilter.SelectedPriceRange.To);
			// Bound to drag completion, so the filter command runs once when a thumb is released,
			// not on every intermediate value.
			PriceRangeSlider.SetBinding(Xamarin.CommunityToolkit.UI.Views.RangeSlider.DragCompletedCommandProperty, () => BindingContext.FilterChangedCommand);
			// The highlight, thumb and thumb border all take SecondColor, so the slider shows one
			// colour.
			PriceRangeSlider.SetBinding(Xamarin.CommunityToolkit.UI.Views.RangeSlider.TrackHighlightColorProperty, () => BindingContext.SecondColor);
			PriceRangeSlider.SetBinding(Xamarin.CommunityToolkit.UI.Views.RangeSlider.ThumbColorProperty, () => BindingContext.SecondColor);
			PriceRangeSlider.SetBinding(Xamarin.CommunityToolkit.UI.Views.RangeSlider.ThumbBorderColorProperty, () => BindingContext.SecondColor);

			OnSaleLabel.SetBinding(Label.TextProperty, () => BindingContext.FilterGroupModel.OnSaleFilter.Name);
			OnSaleLabel.SetBinding(Label.TextColorProperty, () => BindingContext.FilterGroupModel.OnSaleFilter.Color);
        }
    }
}
