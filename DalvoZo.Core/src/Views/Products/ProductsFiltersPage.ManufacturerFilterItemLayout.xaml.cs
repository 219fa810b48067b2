/*
 * Builds in code the row for one manufacturer filter item: a horizontal stack holding a checkbox
 * and a label, both bound to a ManufacturerFilterItemModel through the inherited binding context.
 * Toggling the checkbox calls OnCheckedChangedAsync.
 */
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductsFiltersPage : BaseContentPage<ProductsFiltersPageViewModel>
    {
        private Layout BuildSePageFilterLayout()
        {
            var layout = new StackLayout
            {
                HeightRequest = 32,
                Orientation = StackOrientation.Horizontal,
                Spacing = 6
            };

            var check = new CheckBox();
            // On iOS, a right margin of -13 pulls the label toward the checkbox. Other platforms
            // get no margin.
            check.Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, -13, 0) : new Thickness(0);
            check.SetBinding(CheckBox.ColorProperty, nameof(ManufacturerFilterItemModel.Color));
            // The binding is one-way, so a user toggle does not write Selected back to the model;
            // OnCheckedChangedAsync handles the change.
            check.SetBinding(CheckBox.IsCheckedProperty, nameof(ManufacturerFilterItemModel.Selected), BindingMode.OneWay);
            // The converter comes from application resources, so a missing "EnumToBoolConverter"
            // key fails here when the row is built.
            check.SetBinding(VisualElement.IsEnabledProperty, nameof(ManufacturerFilterItemModel.FilterItemState),
                converter: (IValueConverter) Application.Current.Resources[
                    "EnumToBoolConverter"]);
            check.CheckedChanged += OnCheckedChangedAsync;
            layout.Children.Add(check);

            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = (TextAlignment) new TextAlignmentConverter().ConvertFromInvariantString(
                    "Start")
            };
            // As a dynamic resource, the style follows any later replacement of "BaseLabelStyle".
            label.SetDynamicResource(VisualElement.StyleProperty, "BaseLabelStyle");
            label.SetBinding(Label.TextProperty, nameof(ManufacturerFilterItemModel.Name));
            label.VerticalOptions = LayoutOptions.Center;
            layout.Children.Add(label);

            return layout;
        }
    }
}
