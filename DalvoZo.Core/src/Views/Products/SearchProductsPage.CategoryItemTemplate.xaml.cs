/*
 * Builds the visual tree for one category cell of the product search page in code: a styled outer
 * frame, then a grid, then a rounded image frame and an uppercase name label. The image source,
 * the name and the tap parameter bind to the category item itself. The tap command and the image
 * size bind to the page's view model, which CreateViewModelBinding finds further up the tree.
 * Styles are read from application resources by key when the cell is built, so a missing key fails
 * at that point.
 */
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class SearchProductsPage : BaseContentPage<SearchProductsPageViewModel>
    {
        // Methods

        public SearchProductsPage()
        {
            this.InitializeComponent();
        }

        private sealed partial class CategoryItemTemplate
        {
            internal object LoadDataTemplate()
            {
                var resources = Application.Current.Resources;

                // Android gets the WhiteColor resource as its border; other platforms get a
                // transparent border.
                var containerFrame = new Frame
                {
                    Style = (Style)resources["ContainerFrameStyle"],
                    BorderColor = Device.RuntimePlatform == Device.Android
                        ? (Color)resources["WhiteColor"]
                        : Color.Transparent
                };

                // Row 0 sizes to the image, and row 1 is fixed at 42 units to hold up to two lines
                // of the name.
                var grid = new Grid
                {
                    Padding = new Thickness(6d),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = 42 }
                    },
                    RowSpacing = 10d
                };
                grid.SetBinding(TouchEffect.CommandProperty, CreateViewModelBinding("CategoryCommand", BindingMode.Default));
                // The path "." binds to the whole binding context, so the command receives the
                // tapped category item.
                grid.SetBinding(TouchEffect.CommandParameterProperty, ".");
                grid.SetValue(TouchEffect.NativeAnimationProperty, true);
                // A dynamic resource keeps the touch highlight in step if the
                // TransparentBlackColor resource is replaced later.
                grid.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");

                var imageFrame = new Frame
                {
                    CornerRadius = 6f,
                    Style = (Style)resources["ContainerFrameStyle"]
                };

                var image = new Image { Aspect = Aspect.AspectFill };
                // Height and width share the same value, so the image is square; OneTime reads the
                // value once when the cell is created.
                image.SetBinding(VisualElement.HeightRequestProperty, CreateViewModelBinding("CategoryImageFrameWidth", BindingMode.OneTime));
                image.SetBinding(Image.SourceProperty, nameof(CategoryModel.ImageUrl));
                image.SetBinding(VisualElement.WidthRequestProperty, CreateViewModelBinding("CategoryImageFrameWidth", BindingMode.OneTime));

                imageFrame.Content = image;
                grid.Children.Add(imageFrame);

                var nameLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(4d, 0d, 4d, 4d),
                    MaxLines = 2,
                    Style = (Style)resources["BaseLabelStyle"],
                    TextTransform = TextTransform.Uppercase,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The label goes in the fixed-height second row, below the image.
                Grid.SetRow(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, nameof(CategoryModel.Name));

                grid.Children.Add(nameLabel);
                containerFrame.Content = grid;

                return containerFrame;
            }

            /// <summary>
            /// FindAncestorBindingContext searches up the visual tree for the first ancestor whose
            /// BindingContext is a SearchProductsPageViewModel, and the binding path is resolved
            /// against it.
            /// </summary>
            private static Binding CreateViewModelBinding(string path, BindingMode mode)
            {
                return new Binding(
                    path,
                    mode,
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(SearchProductsPageViewModel)));
            }
        }
    }
}
