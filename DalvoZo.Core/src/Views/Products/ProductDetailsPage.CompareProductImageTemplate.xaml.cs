/*
 * Builds the view for one compare-product thumbnail: a 38 by 38 cropped image bound to ImageUrl,
 * nested in two rounded frames that share an application style. The outer frame's one-unit padding
 * leaves a thin ring of its border color around the inner frame.
 */
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private sealed partial class CompareProductImageTemplate
        {
            internal object LoadDataTemplate()
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 38d,
                    WidthRequest = 38d
                };
                // The path resolves against whatever BindingContext the view later receives.
                image.SetBinding(Image.SourceProperty, nameof(CompareProductImageModel.ImageUrl));

                var innerFrame = new Frame
                {
                    CornerRadius = 6f,
                    Style = GetStyle("ContainerFrameStyle"),
                    Content = image
                };

                var outerFrame = new Frame
                {
                    CornerRadius = 6f,
                    Padding = new Thickness(1d),
                    Style = GetStyle("ContainerFrameStyle"),
                    Content = innerFrame
                };
                // A dynamic resource tracks replacements of "Gray14" in the resources at runtime.
                outerFrame.SetDynamicResource(Frame.BorderColorProperty, "Gray14");

                return outerFrame;
            }

            private static Style GetStyle(string key)
            {
                // A missing key throws; a non-Style value fails the cast.
                return (Style)Application.Current.Resources[key];
            }
        }
    }
}
