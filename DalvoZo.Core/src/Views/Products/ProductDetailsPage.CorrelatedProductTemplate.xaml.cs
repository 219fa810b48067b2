/*
 * Builds in code the item template for correlated products on the product details page. Each item
 * is a square, unpadded frame whose size and tap command come from the page view model, while its
 * command parameter and picture come from the item itself.
 */
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private DataTemplate CreateCorrelatedProductTemplate()
        {
            return new DataTemplate(() =>
            {
                // The item's own binding context is the product, so size and command bindings
                // climb to the nearest ancestor whose context is a ProductDetailsPageViewModel.
                var viewModelSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductDetailsPageViewModel));

                var frame = new Frame
                {
                    Margin = new Thickness(2)
                };
                frame.SetBinding(VisualElement.WidthRequestProperty, new Binding("CorrelatedProductsFrameWidth", BindingMode.OneWay, source: viewModelSource));
                // Height reuses the width value, so every frame stays square.
                frame.SetBinding(VisualElement.HeightRequestProperty, new Binding("CorrelatedProductsFrameWidth", BindingMode.OneWay, source: viewModelSource));
                frame.SetBinding(TouchEffect.CommandProperty, new Binding("ProductCommand", source: viewModelSource));
                // The "." path hands the whole product item to ProductCommand.
                frame.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                frame.SetValue(TouchEffect.NativeAnimationProperty, true);
                frame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");
                frame.Padding = new Thickness(0);
                // The page's own resources win; otherwise the application-wide style with the same
                // key is used.
                frame.Style = Resources.TryGetValue("ContainerFrameStyle", out var style)
                    ? (Style)style
                    : (Style)Application.Current.Resources["ContainerFrameStyle"];

                var image = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 80
                };
                // This path resolves against the product item, not the view model.
                image.SetBinding(Image.SourceProperty, "DefaultPictureModel.ImageUrl");

                frame.Content = image;
                return frame;
            });
        }
    }
}
