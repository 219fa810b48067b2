/*
 * Builds the card view the home page shows for each category item: a rounded image above an
 * uppercase name, nested in frames. Per-item values (ImageUrl, Name, the command parameter) bind
 * to each item's own context. Image size and the tap command bind to the enclosing
 * HomePageViewModel, found by searching up the ancestors' binding contexts. Styles and the
 * converter come from the page's resources first, then from the application's.
 */
using DalvoZo.Core.ViewModels.Home;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class HomePage : BaseContentPage<HomePageViewModel>
    {
        /// <summary>
        /// Each read of this property creates a new DataTemplate, and every cell it produces calls
        /// CreateCategoryItem to build a fresh view tree.
        /// </summary>
        private DataTemplate CategoryItemTemplate => new DataTemplate(CreateCategoryItem);

        private object CreateCategoryItem()
        {
            var image = new Image
            {
                Aspect = Aspect.AspectFill
            };
            // Height and width both bind to the same CategoryImageWidth value, so the image stays
            // square.
            image.SetBinding(VisualElement.HeightRequestProperty, new Binding("CategoryImageWidth", source: ViewModelSource()));
            image.SetBinding(Image.SourceProperty, "ImageUrl");
            image.SetBinding(VisualElement.WidthRequestProperty, new Binding("CategoryImageWidth", source: ViewModelSource()));

            var imageFrame = new Frame
            {
                CornerRadius = 6,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("ContainerFrameStyle"),
                Content = image
            };

            var nameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(4, 0, 4, 4),
                MaxLines = 2,
                Style = (Style)FindResource("BaseLabelStyle"),
                TextTransform = TextTransform.Uppercase,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Row 1 is the fixed 42-unit row under the auto-sized image row, so names longer than
            // two lines end in an ellipsis.
            Grid.SetRow(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var grid = new Grid
            {
                Padding = 6,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 42 }
                },
                RowSpacing = 10
            };
            grid.SetBinding(TouchEffect.CommandProperty, new Binding("CategoryCommand", source: ViewModelSource()));
            // Binding to "." passes the item itself, so CategoryCommand receives the tapped
            // category.
            grid.SetBinding(TouchEffect.CommandParameterProperty, ".");
            grid.SetValue(TouchEffect.NativeAnimationProperty, true);
            grid.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
            grid.Children.Add(imageFrame);
            grid.Children.Add(nameLabel);

            var containerFrame = new Frame
            {
                Style = (Style)FindResource("ContainerFrameStyle"),
                Content = grid
            };
            // Card visibility follows the converter's result for the item's Name.
            containerFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Name", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));

            // The transparent outer frame adds 3 units above and below each card to space them,
            // with no visible border or shadow.
            return new Frame
            {
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent,
                HasShadow = false,
                Padding = new Thickness(0, 3),
                Content = containerFrame
            };
        }

        private static RelativeBindingSource ViewModelSource()
        {
            // The item's own context is the category, so this walks up to the nearest ancestor
            // whose BindingContext is a HomePageViewModel.
            return new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(HomePageViewModel));
        }

        private object FindResource(string key)
        {
            // A page resource wins over an application resource with the same key; a key found in
            // neither makes the application dictionary's indexer throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
