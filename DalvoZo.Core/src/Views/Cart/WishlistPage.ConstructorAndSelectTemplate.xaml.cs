/*
 * Code-behind for the wishlist page: the constructor loads the compiled XAML, and a helper builds
 * a data template that shows a selectable option's text in a centered label. The label's font is
 * looked up by key, first in the page's resources and then in the application's.
 */
using Autofac;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    /// <summary>
    /// WishlistPage
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class WishlistPage : BaseContentPage<WishlistPageViewModel>
    {
        /// <summary>
        /// Konstructor
        /// </summary>
        public WishlistPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Template showing the text of a selectable option.
        /// </summary>
        private DataTemplate CreateSelectListItemTemplate()
        {
            // The factory runs once per displayed item, so each item gets its own label whose text
            // binds to that item's Text.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontFamily = FindStaticResource("EuclidCircularMedium") as string,
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, nameof(SelectListItem.Text));
                // The dynamic resource keeps the color in step with later changes to "Gray6",
                // whereas the font is read only once, when the label is created.
                label.SetDynamicResource(Label.TextColorProperty, "Gray6");
                return label;
            });
        }

        /// <summary>
        /// The page's own entries win over application entries with the same key. When neither
        /// holds the key, this returns null, which leaves the label's FontFamily null.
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
