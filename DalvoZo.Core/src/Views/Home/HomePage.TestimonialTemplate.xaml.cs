/*
 * Builds the view for one testimonial in code: a padded four-row grid with a header label, a
 * centered text label, a horizontal row holding an icon glyph and a handle label, and a rounded
 * framed photo, each bound by property name to TestimonialModel members. Styles, fonts and
 * converters come from FindResource, which checks the elements in parentValues before the
 * application resources. Colors are set as dynamic resources, so they follow later changes to
 * those keys, while styles and fonts are read once when the template is built.
 */
using System.Collections.Generic;
using DalvoZo.Core.Models.SevenSpikes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Home
{
    public sealed partial class HomePage : BaseContentPage<DalvoZo.Core.ViewModels.Home.HomePageViewModel>
    {
        private sealed partial class TestimonialTemplate
        {
            internal object LoadDataTemplate()
            {
                // Rows 0 to 2 have fixed heights of 32, 134 and 20, and row 3 is Auto so it fits
                // the photo frame. The header label sets no row, so it stays in row 0.
                var grid = new Grid
                {
                    Padding = new Thickness(16, 24),
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new GridLength(32) },
                        new RowDefinition { Height = new GridLength(134) },
                        new RowDefinition { Height = new GridLength(20) },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    RowSpacing = 16
                };

                var headerLabel = new Label
                {
                    CharacterSpacing = 0.5,
                    FontSize = 24,
                    Style = (Style)FindResource("HeaderLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                // Visibility follows Name through the converter resource. The row keeps its fixed
                // 32 height, so hiding the label leaves the layout unchanged.
                headerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(TestimonialModel.Name), converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
                headerLabel.SetBinding(Label.TextProperty, nameof(TestimonialModel.Name));
                headerLabel.SetDynamicResource(Label.TextColorProperty, "WhiteColor");
                grid.Children.Add(headerLabel);

                var textLabel = new Label
                {
                    CharacterSpacing = 1,
                    FontSize = 13,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("MediumLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(textLabel, 1);
                textLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(TestimonialModel.Text), converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
                textLabel.SetBinding(Label.TextProperty, nameof(TestimonialModel.Text));
                textLabel.SetDynamicResource(Label.TextColorProperty, "WhiteColor");
                grid.Children.Add(textLabel);

                var instagramLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10
                };
                Grid.SetRow(instagramLayout, 2);
                // The binding is on the whole stack layout, so the icon is hidden along with the
                // handle label.
                instagramLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(TestimonialModel.Instagram), converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));

                var iconFontFamily = FindResource("FontAwesomeBrandsRegular");
                var instagramIcon = new Label
                {
                    FontFamily = iconFontFamily is OnPlatform<string> onPlatform ? (string)onPlatform : (string)iconFontFamily,
                    FontSize = 20,
                    Text = "\uF16D",
                    VerticalOptions = LayoutOptions.Center
                };
                instagramIcon.SetDynamicResource(Label.TextColorProperty, "WhiteColor");
                instagramLayout.Children.Add(instagramIcon);

                var instagramLabel = new Label
                {
                    CharacterSpacing = 0.5,
                    FontSize = 14,
                    Style = (Style)FindResource("BaseLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                instagramLabel.SetBinding(Label.TextProperty, nameof(TestimonialModel.Instagram));
                // The handle text uses the Orange resource, while every other label in this
                // template uses WhiteColor.
                instagramLabel.SetDynamicResource(Label.TextColorProperty, "Orange");
                instagramLayout.Children.Add(instagramLabel);

                grid.Children.Add(instagramLayout);

                var photo = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 328,
                    WidthRequest = 328
                };
                photo.SetBinding(Image.SourceProperty, nameof(TestimonialModel.ImageUrl));

                // A corner radius of 164 is half of the photo's 328 width and height request, so
                // the frame rounds toward a circle around the image.
                var photoFrame = new Frame
                {
                    CornerRadius = 164,
                    HorizontalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("ContainerFrameStyle"),
                    Content = photo
                };
                Grid.SetRow(photoFrame, 3);
                grid.Children.Add(photoFrame);

                return grid;
            }

            /// <summary>
            /// Returns the value from the first element in parentValues whose Resources contain the
            /// key. Earlier parents therefore override later ones and the application. Elements
            /// that are not VisualElements, or have null Resources, are skipped.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // Application resources are the fallback. If Application.Current is null, the
                // lookup goes straight to the exception.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // An unknown key throws while the template is being built, so no partial grid is
                // returned.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
