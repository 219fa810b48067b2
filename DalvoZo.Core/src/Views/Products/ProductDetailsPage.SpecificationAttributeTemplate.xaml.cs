/*
 * Builds the item template for product specification attributes: each item becomes a rounded frame
 * holding a two-column grid, with the attribute name on the left and its raw value on the right.
 * The frame's colors and the label styles come from named resources that FindTemplateResource
 * looks up when each item is built.
 */
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Products;

using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    public partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private DataTemplate CreateSpecificationAttributeTemplate()
        {
            // The factory lambda runs once for each item rendered, so every item gets its own
            // controls and repeats its resource lookups.
            return new DataTemplate(() =>
            {
                var frame = new Frame();
                // Background and border both bind to IsWhiteLabel through the same converter, so
                // the border color always matches the fill.
                frame.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding(nameof(SimpleProductSpecificationAttributeModel.IsWhiteLabel),
                        converter: FindTemplateResource<IValueConverter>("IsWhiteLabelToBackgroundColorConverter")));
                frame.SetBinding(Frame.BorderColorProperty,
                    new Binding(nameof(SimpleProductSpecificationAttributeModel.IsWhiteLabel),
                        converter: FindTemplateResource<IValueConverter>("IsWhiteLabelToBackgroundColorConverter")));
                frame.CornerRadius = 15f;
                frame.Padding = new Thickness(16, 6);
                frame.Style = FindTemplateResource<Style>("ContainerFrameStyle");

                var grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    ColumnSpacing = 16
                };

                // With no column set, the name sits in column 0; end alignment keeps it against
                // the gap beside the value.
                var nameLabel = new Label
                {
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = FindTemplateResource<Style>("SemiBoldLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, nameof(SimpleProductSpecificationAttributeModel.Name));
                grid.Children.Add(nameLabel);

                var valueLabel = new Label
                {
                    Style = FindTemplateResource<Style>("BaseLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(valueLabel, 1);
                valueLabel.SetBinding(Label.TextProperty, nameof(SimpleProductSpecificationAttributeModel.ValueRaw));
                grid.Children.Add(valueLabel);

                frame.Content = grid;
                return frame;
            });
        }

        /// <summary>
        /// Page resources take precedence over application resources with the same key. If neither
        /// has the key, the result is default(T), which is null for styles and converters. A value
        /// of another type throws InvalidCastException at the cast.
        /// </summary>
        private T FindTemplateResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }

            return default;
        }
    }
}
