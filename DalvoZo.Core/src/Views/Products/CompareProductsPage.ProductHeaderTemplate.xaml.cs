/*
 * Builds, in code, the visual tree for one product-name header cell on the compare page. The tree
 * is a stack holding two identically sized frames, each wrapping a label bound to the item's Name.
 * Frame visibility is bound to IsOddRow: the first frame shows on odd rows, and the
 * InvertedBoolConverter resource drives the second. Only the first frame gets the Gray14
 * background.
 */
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class CompareProductsPage : BaseContentPage<CompareProductsPageViewModel>
    {
        private sealed partial class ProductHeaderTemplate
        {
            internal object LoadDataTemplate()
            {
                var layout = new StackLayout();

                var oddRowFrame = new Frame
                {
                    CornerRadius = 6,
                    Margin = new Thickness(6, 0),
                    Padding = new Thickness(10, 6),
                    Style = (Style)Application.Current.Resources["ContainerFrameStyle"],
                };
                // A dynamic resource, unlike a fixed colour, keeps the background following later
                // changes to Gray14.
                oddRowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray14");
                // With no explicit source, the path resolves against the BindingContext, the item
                // the template is applied to.
                oddRowFrame.SetBinding(VisualElement.IsVisibleProperty, nameof(CompareProductHeaderModel.IsOddRow));
                oddRowFrame.Content = CreateNameLabel();
                layout.Children.Add(oddRowFrame);

                var evenRowFrame = new Frame
                {
                    CornerRadius = 6,
                    Margin = new Thickness(6, 0),
                    Padding = new Thickness(10, 6),
                    Style = (Style)Application.Current.Resources["ContainerFrameStyle"],
                };
                // This frame keeps whatever background ContainerFrameStyle gives it, so alternate
                // rows differ in shade.
                evenRowFrame.SetBinding(
                    VisualElement.IsVisibleProperty,
                    new Binding(
                        nameof(CompareProductHeaderModel.IsOddRow),
                        converter: (IValueConverter)Application.Current.Resources["InvertedBoolConverter"]));
                // A view can have only one parent, so each frame gets its own new label.
                evenRowFrame.Content = CreateNameLabel();
                layout.Children.Add(evenRowFrame);

                return layout;
            }

            private static Label CreateNameLabel()
            {
                var label = new Label
                {
                    FontSize = 12,
                    Style = (Style)Application.Current.Resources["SemiBoldLabelStyle"],
                    VerticalTextAlignment = TextAlignment.Center,
                };
                label.SetBinding(Label.TextProperty, nameof(CompareProductHeaderModel.Name));

                return label;
            }
        }
    }
}
