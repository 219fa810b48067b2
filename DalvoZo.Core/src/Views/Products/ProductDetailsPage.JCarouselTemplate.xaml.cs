/*
 * Builds the view for one carousel block from its binding context's product list and title. An
 * outer stack holds an uppercase title label and a horizontal product collection whose items come
 * from CreateJCarouselProductItem, with visibility set through converters. Styles and converters
 * are fetched by FindStaticResource, which checks page resources before application resources.
 */
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.ViewModels.Products;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private View CreateJCarouselTemplateContent()
        {
            var container = new StackLayout
            {
                Padding = new Thickness(0, 16, 0, 24),
                Spacing = 16
            };
            container.SetDynamicResource(VisualElement.BackgroundColorProperty, "DarkBackgroundColor");
            // Paths are resolved against the binding context, so it must expose Products,
            // CarouselTitle and ShowCarouselTitle.
            container.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(nameof(JCarouselModel.Products), converter: (IValueConverter)FindStaticResource("ListIsNotNullOrEmptyConverter")));

            var title = new Label
            {
                CharacterSpacing = 0.5,
                FontFamily = (string)FindStaticResource("EuclidCircularSemiBold"),
                FontSize = 20,
                Margin = new Thickness(16, 0)
            };
            title.SizeChanged += RelatedProductsJCarouselsTitleSizeChanged;
            // The font values set above are local, so they override matching setters in
            // TitleLabelStyle whatever the assignment order.
            title.Style = (Style)FindStaticResource("TitleLabelStyle");
            title.SetBinding(Label.TextProperty, nameof(JCarouselModel.CarouselTitle));
            title.SetDynamicResource(Label.TextColorProperty, "WhiteColor");
            title.TextTransform = TextTransform.Uppercase;
            title.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)FindStaticResource("AllTrueConverter"),
                Bindings =
                {
                    new Binding("ShowCarouselTitle"),
                    new Binding(nameof(JCarouselModel.CarouselTitle), converter: (IValueConverter)FindStaticResource("IsNotNullOrEmptyConverter"))
                }
            });
            container.Children.Add(title);

            var products = new CollectionView();
            // The height comes from the nearest ancestor whose binding context is a
            // ProductDetailsPageViewModel, and OneTime ignores later changes to
            // JCarouselCollectionHeight.
            products.SetBinding(VisualElement.HeightRequestProperty, new Binding(
                "JCarouselCollectionHeight",
                BindingMode.OneTime,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductDetailsPageViewModel))));
            // Every item takes the first item's measured size.
            products.ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem;
            products.SetBinding(ItemsView.ItemsSourceProperty, nameof(JCarouselModel.Products));
            products.Style = (Style)FindStaticResource("ListStackLayoutStyle");
            products.Footer = new TemplatedView { WidthRequest = 16 };
            // Header and footer act as edge spacing: 4 units at the start on Android, 16
            // elsewhere, and 16 at the end.
            products.Header = new TemplatedView { WidthRequest = Device.RuntimePlatform == Device.Android ? 4 : 16 };
            products.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal) { ItemSpacing = 6 };
            products.ItemTemplate = new DataTemplate(CreateJCarouselProductItem);
            container.Children.Add(products);

            return container;
        }

        private object FindStaticResource(string key)
        {
            // A key missing from both dictionaries makes the application indexer throw
            // KeyNotFoundException.
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
