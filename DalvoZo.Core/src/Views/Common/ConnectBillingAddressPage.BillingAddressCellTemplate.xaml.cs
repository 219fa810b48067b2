/*
 * Builds, in code, the list-cell template for this page's billing address options: each cell is a
 * white, bordered outer frame around a tappable inner frame that holds a name label and an address
 * label. The cell binds to an item's Name, Address, IsSelected and Disabled values, and a tap
 * passes the item to the page view model's BillingAddressCommand. Resources are resolved through
 * FindResource, which checks the page's own dictionary before the application's.
 */
using DalvoZo.Core.ViewModels.Common;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Common
{
    public sealed partial class ConnectBillingAddressPage : BaseContentPage<ConnectBillingAddressPageViewModel>
    {
        private DataTemplate CreateBillingAddressTemplate()
        {
            // Passing the factory method means CreateBillingAddressCell runs once for every cell
            // the list creates.
            return new DataTemplate(CreateBillingAddressCell);
        }

        private ViewCell CreateBillingAddressCell()
        {
            var nameLabel = new Label
            {
                FontSize = 14,
                Style = (Style)FindResource("SemiBoldLabelStyle")
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            // IsSelected drives the text colour through a converter, so a selection change
            // recolours both labels without rebuilding the cell.
            nameLabel.SetBinding(Label.TextColorProperty, new Binding("IsSelected",
                converter: (IValueConverter)FindResource("IsSelectedOptionToTextColorConverter")));

            // Long addresses stop at three lines and end with an ellipsis.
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
            addressLabel.SetBinding(Label.TextColorProperty, new Binding("IsSelected",
                converter: (IValueConverter)FindResource("IsSelectedOptionToTextColorConverter")));

            var contentLayout = new StackLayout
            {
                Spacing = 4
            };
            contentLayout.Children.Add(nameLabel);
            contentLayout.Children.Add(addressLabel);

            var itemFrame = new Frame();
            // The cell's binding context is the address item, so the command is found on the
            // nearest ancestor whose binding context is ConnectBillingAddressPageViewModel, while
            // "." sends the whole item as the parameter.
            itemFrame.SetBinding(TouchEffect.CommandProperty, new Binding("BillingAddressCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ConnectBillingAddressPageViewModel))));
            itemFrame.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
            itemFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
            // A dynamic resource lets the touch animation colour follow later changes to that
            // resource.
            itemFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
            itemFrame.BackgroundColor = Color.Transparent;
            itemFrame.Style = (Style)FindResource("ItemContainerFrameStyle");
            itemFrame.Content = contentLayout;

            var containerFrame = new Frame
            {
                BackgroundColor = (Color)FindResource("WhiteColor")
            };
            containerFrame.SetBinding(Frame.BorderColorProperty, new Binding("IsSelected",
                converter: (IValueConverter)FindResource("IsSelectedOptionToBorderColorConverter")));
            containerFrame.CornerRadius = 6f;
            // An item whose Disabled is true is hidden rather than greyed out, though its cell
            // still exists.
            containerFrame.SetBinding(IsVisibleProperty, new Binding("Disabled",
                converter: (IValueConverter)FindResource("InvertedBoolConverter")));
            containerFrame.Margin = new Thickness(0d, 3d);
            containerFrame.Style = (Style)FindResource("ContainerFrameStyle");
            containerFrame.Content = itemFrame;

            return new ViewCell
            {
                View = containerFrame
            };
        }

        private object FindResource(string key)
        {
            // A page resource wins over an application resource with the same key; if neither has
            // the key, the application dictionary's indexer throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
