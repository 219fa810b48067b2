/*
 * Builds, in code, the row shown for each specification filter item: a checkbox and a label bound
 * to the item's Color, Selected, FilterItemState and Name. Ticking the checkbox calls the view
 * model's FilterItemSelectedAsync. The checkbox ignores input until that call completes.
 */
namespace DalvoZo.Core.Views.Products
{
    using DalvoZo.Core.ApiClient.Domain.AjaxFilter;
    using DalvoZo.Core.Models.SevenSpikes;
    using DalvoZo.Core.Translations;
    using DalvoZo.Core.ViewModels.Products;

    using Xamarin.Forms;

    public sealed partial class ProductsFiltersPage : BaseContentPage<ProductsFiltersPageViewModel>
    {
        private DataTemplate CreateSpecificationFilterItemTemplate()
        {
            // The factory runs once per row, so each row gets its own controls and its own
            // CheckedChanged subscription.
            return new DataTemplate(() =>
            {
                object enumToBoolConverter;
                // The converter is looked up on the page first and then in the application
                // resources. If neither has it, enumToBoolConverter stays null and the IsEnabled
                // binding below gets no converter.
                if (!this.Resources.TryGetValue("EnumToBoolConverter", out enumToBoolConverter))
                {
                    Application.Current?.Resources?.TryGetValue("EnumToBoolConverter", out enumToBoolConverter);
                }

                var checkBox = new Xamarin.Forms.CheckBox
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, -13, 0) : new Thickness(0),
                };
                checkBox.CheckedChanged += this.OnCheckedChangedAsync;
                checkBox.SetBinding(Xamarin.Forms.CheckBox.ColorProperty, nameof(SpecificationFilterItemModel.Color));
                // The binding is OneWay, so ticking the box does not write Selected back. The
                // change reaches the model only through OnCheckedChangedAsync.
                checkBox.SetBinding(Xamarin.Forms.CheckBox.IsCheckedProperty, nameof(SpecificationFilterItemModel.Selected), BindingMode.OneWay);
                checkBox.SetBinding(
                    VisualElement.IsEnabledProperty,
                    new Binding(nameof(SpecificationFilterItemModel.FilterItemState), converter: enumToBoolConverter as IValueConverter));

                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                };
                label.SetDynamicResource(VisualElement.StyleProperty, "BaseLabelStyle");
                label.SetBinding(Label.TextProperty, nameof(SpecificationFilterItemModel.Name));

                return new StackLayout
                {
                    HeightRequest = 32,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 6,
                    Children =
                    {
                        checkBox,
                        label,
                    },
                };
            });
        }

        private async void OnCheckedChangedAsync(object sender, CheckedChangedEventArgs e)
        {
            if (sender is Xamarin.Forms.CheckBox checkbox)
            {
                // Input is blocked while the view model works, so further taps cannot start an
                // overlapping call for the same row.
                checkbox.InputTransparent = true;
                // If the row's BindingContext is not a SpecificationFilterItemModel, null is
                // passed.
                await this.ViewModel.FilterItemSelectedAsync(checkbox.BindingContext as Models.SevenSpikes.SpecificationFilterItemModel);
                checkbox.InputTransparent = false;
            }
        }
    }
}
