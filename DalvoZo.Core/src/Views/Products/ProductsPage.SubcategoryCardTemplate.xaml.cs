/*
 * Builds in code the visual tree for one subcategory card: a 70×70 image in a rounded frame above
 * a name label of up to two lines, all inside a tappable frame. Image, name and tap parameter bind
 * to the card's own item. The tap command and card width come from the nearest ancestor whose
 * binding context is a ProductsPageViewModel. Styles are looked up through GetStaticStyle, which
 * checks page resources before application resources.
 */
using DalvoZo.Core.ViewModels.Products;

using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class ProductsPage : BaseContentPage<ProductsPageViewModel>
    {
        /// <summary>
        /// Each call creates a new, independent tree and returns its outermost frame.
        /// </summary>
        private object LoadDataTemplate()
        {
            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 70,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 70,
            };
            image.SetBinding(Image.SourceProperty, "ImageUrl");

            var imageFrame = new Frame
            {
                CornerRadius = 6,
                HorizontalOptions = LayoutOptions.Center,
                Style = GetStaticStyle("ContainerFrameStyle"),
                Content = image
            };

            var nameLabel = new Label
            {
                FontSize = 13,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                LineHeight = 0.9,
                MaxLines = 2,
                Style = GetStaticStyle("BaseLabelStyle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            // Row 1 puts the label below the image frame, which stays in the default row 0.
            Grid.SetRow(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var grid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("70, *"),
                RowSpacing = 6,
                Children =
                {
                    imageFrame,
                    nameLabel
                }
            };

            var subcategoryFrame = new Frame();
            // The card's binding context is the item, so the command must be found on the page's
            // view model further up the tree.
            subcategoryFrame.SetBinding(
                TouchEffect.CommandProperty,
                new Binding(
                    "SubcategoryCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductsPageViewModel))));
            // "." passes the bound item itself to the command.
            subcategoryFrame.SetBinding(TouchEffect.CommandParameterProperty, ".");
            subcategoryFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
            subcategoryFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
            subcategoryFrame.BackgroundColor = Color.Transparent;
            subcategoryFrame.Padding = new Thickness(6);
            subcategoryFrame.Style = GetStaticStyle("ContainerFrameStyle");
            // The width is bound to the shared view model, so every card takes the same width.
            subcategoryFrame.SetBinding(
                VisualElement.WidthRequestProperty,
                new Binding(
                    "SubcategoryFrameWidth",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductsPageViewModel))));
            subcategoryFrame.Content = grid;

            return new Frame
            {
                Style = GetStaticStyle("ContainerFrameStyle"),
                Content = subcategoryFrame
            };
        }

        private Style GetStaticStyle(string key)
        {
            // Page resources may be null, so they are checked before looking up the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            // The cast throws if the value found is not a Style.
            return (Style)Application.Current.Resources[key];
        }
    }
}
