/*
 * Builds in code the list cell for one shipping address on the checkout page. The cell is a
 * ViewCell holding an outer frame, a tappable inner frame and a stack of two labels bound to the
 * item's Name and Address. LoadDataTemplate ties the border, text colors and visibility to the
 * item's IsSelected and Disabled values through converters. It sends taps to the page view model's
 * ShippingAddressCommand, with the item itself as parameter. Styles, colors and converters come
 * from FindResource, which checks parentValues first and then falls back to application-wide
 * resources.
 */
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.ViewModels.Checkout;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Checkout
{
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>
    {
        private sealed partial class eo
        {
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();

                var outerFrame = new Frame
                {
                    BackgroundColor = (Color)FindResource("WhiteColor"),
                    CornerRadius = 6,
                    Margin = new Thickness(0.0, 3.0),
                    Style = (Style)FindResource("ContainerFrameStyle")
                };
                outerFrame.SetBinding(Frame.BorderColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToBorderColorConverter")));
                // Disabled addresses are hidden rather than greyed out, because the inverted
                // converter turns a true Disabled into a false IsVisible.
                outerFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Disabled", converter: (IValueConverter)FindResource("InvertedBoolConverter")));

                var innerFrame = new Frame();
                // The tap command lives on the page view model, not on the item, so the binding
                // climbs to the nearest ancestor whose BindingContext is a CheckoutPageViewModel.
                var pageViewModelSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CheckoutPageViewModel));
                innerFrame.SetBinding(TouchEffect.CommandProperty, new Binding("ShippingAddressCommand", source: pageViewModelSource));
                // Binding to "." passes the whole address item to the command, so one command
                // serves every row.
                innerFrame.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                innerFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
                innerFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
                // A transparent inner frame lets the outer frame's white background and
                // selection-colored border show through.
                innerFrame.BackgroundColor = Color.Transparent;
                innerFrame.Style = (Style)FindResource("ItemContainerFrameStyle");

                var stackLayout = new StackLayout
                {
                    Spacing = 4.0
                };

                var nameLabel = new Label
                {
                    FontSize = 14,
                    Style = (Style)FindResource("SemiBoldLabelStyle")
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToTextColorConverter")));
                stackLayout.Children.Add(nameLabel);

                var addressLabel = new Label
                {
                    CharacterSpacing = 0.5,
                    FontSize = 13,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    LineHeight = 1.1,
                    MaxLines = 3,
                    Style = (Style)FindResource("BaseLabelStyle")
                };
                addressLabel.SetBinding(Label.TextProperty, new Binding("Address"));
                addressLabel.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToTextColorConverter")));
                stackLayout.Children.Add(addressLabel);

                innerFrame.Content = stackLayout;
                outerFrame.Content = innerFrame;
                viewCell.View = outerFrame;
                return viewCell;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        // The first element in parentValues whose own Resources hold the key wins,
                        // so earlier entries shadow later ones and the application dictionary.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }

                // When no element defines the key, the application dictionary indexer is used, and
                // it throws KeyNotFoundException if the key is missing there too.
                return Application.Current.Resources[key];
            }
        }
    }
}
