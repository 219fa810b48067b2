/*
 * Builds in code a data template whose text says no card is saved: a dark header holding an icon
 * glyph and a title, above a centred gray message, all inside a container frame. Styles are found
 * by key at inflation time, first in the page's resources and then in the application's. Colours
 * are bound as dynamic resources, so they follow later changes to those keys.
 */
using DalvoZo.Core.ViewModels.Payment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CardsPage : BaseContentPage<CardsPageViewModel>
    {
        private DataTemplate CreateNoCardsTemplate()
        {
            // The lambda runs each time the template is inflated, so each use gets new views and a
            // FindStyle call at that moment.
            return new DataTemplate(() =>
            {
                var iconLabel = new Label
                {
                    FontSize = 60,
                    Style = FindStyle("BaseIconLabelStyle"),
                    Text = "\uF05A"
                };
                // A dynamic resource keeps the colour tied to the key, so replacing "WhiteColor"
                // later recolours the label.
                iconLabel.SetDynamicResource(Label.TextColorProperty, "WhiteColor");

                var titleLabel = new Label
                {
                    Style = FindStyle("TitleLabelStyle"),
                    Text = "Fără carduri"
                };
                titleLabel.SetDynamicResource(Label.TextColorProperty, "WhiteColor");

                var headerLayout = new StackLayout { Spacing = 10 };
                headerLayout.Children.Add(iconLabel);
                headerLayout.Children.Add(titleLabel);

                var headerFrame = new Frame
                {
                    BorderColor = Color.Transparent,
                    CornerRadius = 0f,
                    HasShadow = false,
                    Padding = new Thickness(30),
                    Content = headerLayout
                };
                headerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "DarkBackgroundColor");

                var messageLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindStyle("BaseLabelStyle"),
                    Text = "Nu există niciun card salvat în contul dumneavoastră!"
                };
                messageLabel.SetDynamicResource(Label.TextColorProperty, "Gray7");

                var messageLayout = new StackLayout
                {
                    Padding = new Thickness(20, 26),
                    Spacing = 0
                };
                messageLayout.Children.Add(messageLabel);

                var contentLayout = new StackLayout { Spacing = 0 };
                contentLayout.Children.Add(headerFrame);
                contentLayout.Children.Add(messageLayout);

                return new Frame
                {
                    Style = FindStyle("ContainerFrameStyle"),
                    Content = contentLayout
                };
            });
        }

        private Style FindStyle(string key)
        {
            // Page resources win over application ones. A value under the key that is not a Style
            // gives null here and does not fall through to the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;

            // The caller then assigns a null Style, so the control keeps its default look.
            return null;
        }
    }
}
