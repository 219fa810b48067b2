/*
 * Builds one shipping-method item in code: a rounded frame holding a two-column grid, with a
 * picture on the left and a name above a small framed price on the right. The picture, name and
 * price are bound by path, so their values come from whatever binding context the returned frame
 * receives.
 */
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        internal object LoadDataTemplate()
        {
            // The style is read once from application resources when the frame is created, so the
            // key must already exist there.
            var mainFrame = new Frame
            {
                CornerRadius = 6,
                Style = (Style)Application.Current.Resources["ItemContainerFrameStyle"]
            };
            // Unlike the style lookup, SetDynamicResource keeps the colour tied to the "Gray14"
            // key, so replacing that resource at runtime recolours frames already built.
            mainFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray14");
            mainFrame.SetDynamicResource(Frame.BorderColorProperty, "Gray14");

            // Star widths split the width 1:3, so a 320-unit grid gives the image 80 units and the
            // text 240.
            var mainGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) } },
                ColumnSpacing = 0
            };

            var productImage = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
            };
            productImage.SetBinding(Image.SourceProperty, "PictureUrl");
            productImage.VerticalOptions = LayoutOptions.Center;
            productImage.WidthRequest = 80;
            // No column is set on the image, so it sits in column 0 by default.
            mainGrid.Children.Add(productImage);

            var textStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 6,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(textStackLayout, 1);

            var nameShipping = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)Application.Current.Resources["MediumLabelStyle"],
            };
            nameShipping.SetBinding(Label.TextProperty, new Binding("DisplayName"));
            textStackLayout.Children.Add(nameShipping);

            var priceFrame = new Frame
            {
                CornerRadius = 13,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 4),
                Style = (Style)Application.Current.Resources["ContainerFrameStyle"]
            };

            var priceText = new Label
            {
                CharacterSpacing = 0.5,
                FontSize = 13,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)Application.Current.Resources["SemiBoldLabelStyle"],
            };
            // ShippingCost replaces {0}, so a value of 15 shows as "Cost livrare: 15 lei".
            priceText.SetBinding(Label.TextProperty, new Binding("ShippingCost", stringFormat: "Cost livrare: {0} lei"));
            priceFrame.Content = priceText;

            textStackLayout.Children.Add(priceFrame);

            mainGrid.Children.Add(textStackLayout);

            mainFrame.Content = mainGrid;

            return mainFrame;
        }
    }
}
