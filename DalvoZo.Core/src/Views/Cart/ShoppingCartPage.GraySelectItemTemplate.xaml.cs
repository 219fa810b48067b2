/*
 * Builds the template that shows each select-list item as a centered 12-point label bound to its
 * Text, with the font looked up per label from page resources, then application resources.
 */
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        private DataTemplate CreateSelectListItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontFamily = (string)ResolveStaticResource("EuclidCircularMedium"),
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, new Binding(nameof(SelectListItem.Text)));
                // Unlike the font, the colour stays linked to "Gray6", so changing that resource
                // later recolours existing labels.
                label.SetDynamicResource(Label.TextColorProperty, "Gray6");
                return label;
            });
        }

        private object ResolveStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // The application dictionary's indexer throws if the key is missing there too.
            return Application.Current.Resources[key];
        }
    }
}
