/*
 * Builds the product attributes popup in code. The page loads its XAML and looks up PopupGrid,
 * while a nested template creates one header label per attribute, bound to its name, followed by a
 * bindable list of its values. The template's root page must be set before LoadDataTemplate runs,
 * so style lookups search the page's resources before the application's.
 */
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class ProductAttributesPopupPage : BasePopupPage<ProductAttributesPopupPageViewModel>
    {
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ProductAttributesPopupPage));
            PopupGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "PopupGrid");
        }

        private sealed partial class ProductAttributeTemplate
        {
            internal ProductAttributesPopupPage root;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Spacing = 0
                };

                var headerLabel = new Label
                {
                    FontSize = 15,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(16, 6, 0, 4),
                    Style = (Style)FindResource("HeaderLabelStyle")
                };
                headerLabel.SetBinding(Label.TextProperty, nameof(ProductDetailsAttributeModel.Name));
                layout.Children.Add(headerLabel);

                var valuesLayout = new StackLayout();
                // Each attribute's Values collection produces one child view per value, built by
                // the item template set below.
                valuesLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ProductDetailsAttributeModel.Values));
                valuesLayout.Spacing = 0;
                // Passing root on lets the value template reach the same page instance.
                var valueTemplate = new AttributeValueTemplate
                {
                    root = root
                };
                BindableLayout.SetItemTemplate(valuesLayout, new DataTemplate(valueTemplate.LoadDataTemplate));
                layout.Children.Add(valuesLayout);

                return layout;
            }

            private object FindResource(string key)
            {
                // Page resources take precedence. A key missing there falls back to the
                // application dictionary, whose indexer throws KeyNotFoundException if the key is
                // absent there too.
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                return Application.Current.Resources[key];
            }

            internal sealed partial class AttributeValueTemplate
            {
                internal ProductAttributesPopupPage root;
            }
        }
    }
}
