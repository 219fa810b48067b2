/*
 * Builds the template for subcategory items, each shown as a vertical stack with its image above
 * its name.
 */
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductsPage : BaseContentPage<ProductsPageViewModel>
    {
        private static DataTemplate CreateSubcategoryTemplate()
        {
            // The factory runs for each templated item, so every item gets its own image, label
            // and layout.
            return new DataTemplate(() =>
            {
                var image = new Image();
                image.SetBinding(Image.SourceProperty, nameof(SubcategorySimpleModel.ImageUrl));

                var label = new Label();
                label.SetBinding(Label.TextProperty, nameof(SubcategorySimpleModel.Name));

                var layout = new StackLayout();
                // The "." path binds to the item itself, and the image and label inherit this
                // context, so their paths resolve against it.
                layout.SetBinding(BindableObject.BindingContextProperty, ".");
                layout.Children.Add(image);
                layout.Children.Add(label);
                return layout;
            });
        }
    }
}
