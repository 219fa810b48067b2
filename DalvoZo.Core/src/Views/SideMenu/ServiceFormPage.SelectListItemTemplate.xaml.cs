/*
 * Builds the view for each selectable list item on the service form: a label inside a transparent
 * inner frame inside a styled outer frame. The item's Selected value drives the text color, the
 * touch animation color and the outer background through converters. A tap runs a command on the
 * page's view model and passes the tapped item. Styles and converters are looked up by key in page
 * resources, then application resources.
 */
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.SideMenu
{
    public sealed partial class ServiceFormPage : BaseContentPage<ServiceFormPageViewModel>
    {
        private DataTemplate CreateSelectListItemTemplate()
        {
            // The factory runs once per realized item, so each item gets its own view tree and its
            // own resource lookups.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Style = (Style)FindStaticResource("PrimaryButtonLabelStyle")
                };
                label.SetBinding(Label.TextProperty, "Text");
                label.SetBinding(Label.TextColorProperty, new Binding("Selected",
                    converter: (IValueConverter)FindStaticResource("IsSelectedTextColorConverter")));

                var innerFrame = new Frame
                {
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(16, 10),
                    Style = (Style)FindStaticResource("ContainerFrameStyle"),
                    Content = label
                };
                // The command lives on the page view model, not on the item, so the binding walks
                // up to the nearest ancestor binding context of that type.
                innerFrame.SetBinding(TouchEffect.CommandProperty, new Binding("ProductAccesoryCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ServiceFormPageViewModel))));
                // The "." path passes the whole bound item as the command parameter.
                innerFrame.SetBinding(TouchEffect.CommandParameterProperty, ".");
                innerFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
                innerFrame.SetBinding(TouchEffect.NativeAnimationColorProperty, new Binding("Selected",
                    converter: (IValueConverter)FindStaticResource("IsSelectedToAnimationColorConverter")));

                var outerFrame = new Frame
                {
                    Margin = new Thickness(20, 0),
                    Style = (Style)FindStaticResource("PrimaryButtonFrameStyle"),
                    Content = innerFrame
                };
                // The inner frame is transparent, so this selected-dependent color is the visible
                // background.
                outerFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Selected",
                    converter: (IValueConverter)FindStaticResource("IsSelectedBackgroundColorConverter")));

                return outerFrame;
            });
        }

        /// <summary>
        /// Page resources are checked first and win over application resources with the same key.
        /// If neither has the key it returns null, and the callers' casts pass that null through.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            return null;
        }
    }
}
