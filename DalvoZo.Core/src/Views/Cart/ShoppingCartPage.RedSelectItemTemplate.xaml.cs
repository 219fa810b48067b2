/*
 * Builds a data template that shows a select-list item's Text as a small centered red label,
 * looking up its font first in the page's resources and then in the application's.
 */
using DalvoZo.Core.Interfaces;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.ViewModels.Cart;
using DalvoZo.Core.ViewModels.Users;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        public ShoppingCartPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateSelectListItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // The font is read once, when the label is created, and a found value that is not
                // a string makes the cast throw.
                var label = new Label
                {
                    FontFamily = (string)FindStaticResource("EuclidCircularMedium"),
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, new Binding(nameof(SelectListItem.Text)));
                // The color is a dynamic reference, so replacing the "Red" resource later recolors
                // labels that already exist.
                label.SetDynamicResource(Label.TextColorProperty, "Red");
                return label;
            });
        }

        /// <summary>
        /// Returns null when neither dictionary has the key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
