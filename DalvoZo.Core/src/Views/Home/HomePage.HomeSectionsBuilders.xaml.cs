/*
 * Builds the home page's sections in code and binds each one to the view model by property path.
 * InitializeHomeSections binds two slider frames that already exist on the page. It then appends
 * five section views to the given container, and the order of the calls sets their order on
 * screen. Each section hides itself through a converter when its bound value or list is null or
 * empty. The bindings resolve against the BindingContext that the views inherit once they are
 * added to the container.
 */
using DalvoZo.Core.ViewModels.Home;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Home
{
    public sealed partial class HomePage : BaseContentPage<HomePageViewModel>
    {
        private void InitializeHomeSections(Layout<View> container)
        {
            BindAnywhereSlider(Homepage1AnywhereSlider, nameof(HomePageViewModel.Homepage1AnywhereSlider));
            // The two carousel sections use the same builder and differ only in the view model
            // path they bind to.
            container.Children.Add(CreateJCarouselSection(nameof(HomePageViewModel.HomePageBeforeNewsJCarouselModel)));
            BindAnywhereSlider(Homepage2AnywhereSlider, nameof(HomePageViewModel.Homepage2AnywhereSlider));
            container.Children.Add(CreateJCarouselSection(nameof(HomePageViewModel.HomePageBeforeProductsJCarouselModel)));
            container.Children.Add(CreateSaleOfTheDaySection());
            container.Children.Add(CreateListSection(nameof(HomePageViewModel.TestimonialsImageAnywhereSliders)));
            container.Children.Add(CreateListSection(nameof(HomePageViewModel.HomepageBeforePollJCarouselManufacturers)));
        }

        private static void BindAnywhereSlider(Frame frame, string sliderPath)
        {
            // The frame is hidden when the slider value is null, so a slider that is not set takes
            // no space on the page.
            frame.SetBinding(VisualElement.IsVisibleProperty, new Binding(sliderPath, converter: new IsNotNullOrEmptyConverter()));

            var image = new Image();
            // Nested path: the image shows the slider's MobileImageUrl and updates when the slider
            // object is replaced.
            image.SetBinding(Image.SourceProperty, $"{sliderPath}.MobileImageUrl");
            frame.Content = image;
        }

        /// <summary>
        /// The title, the product list, the background colour and the visibility all bind under one
        /// carousel path, so a single view model object drives the whole section.
        /// </summary>
        private static View CreateJCarouselSection(string carouselPath)
        {
            var title = new Label();
            title.SetBinding(Label.TextProperty, $"{carouselPath}.CarouselTitle");

            var products = new CollectionView();
            products.SetBinding(ItemsView.ItemsSourceProperty, $"{carouselPath}.Products");

            var frame = new Frame
            {
                Content = new StackLayout { Children = { title, products } }
            };
            frame.SetBinding(VisualElement.BackgroundColorProperty, $"{carouselPath}.FrameColor");
            // Visibility follows the Products list rather than the carousel object, so a carousel
            // with no products is hidden.
            frame.SetBinding(VisualElement.IsVisibleProperty, new Binding($"{carouselPath}.Products", converter: new ListIsNotNullOrEmptyConverter()));
            return frame;
        }

        private static View CreateSaleOfTheDaySection()
        {
            var products = new CarouselView();
            products.SetBinding(ItemsView.ItemsSourceProperty, nameof(HomePageViewModel.SaleOfTheDayProducts));

            var frame = new Frame { Content = products };
            // Binds the frame width to a value that the view model computes.
            frame.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(HomePageViewModel.SaleOfTheDayFrameWidth), BindingMode.OneWay));
            frame.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(HomePageViewModel.SaleOfTheDayProducts), converter: new ListIsNotNullOrEmptyConverter()));
            return frame;
        }

        private static View CreateListSection(string itemsPath)
        {
            var items = new CollectionView();
            // Visibility and ItemsSource bind to the same path, so the list shows only when it has
            // items.
            items.SetBinding(VisualElement.IsVisibleProperty, new Binding(itemsPath, converter: new ListIsNotNullOrEmptyConverter()));
            items.SetBinding(ItemsView.ItemsSourceProperty, itemsPath);
            return items;
        }
    }
}
