/*
 * Builds, in code, the list cell template for the checkout page's billing address options. Each
 * cell wraps a touchable inner frame, holding name and address labels, in an outer frame whose
 * border colour and visibility follow the item's IsSelected and Disabled values through
 * converters. Tapping the inner frame sends the bound item to the page view model's
 * BillingAddressCommand. Styles, colours and converters are looked up first in the page's
 * resources, then in the application's.
 */
using DalvoZo.Core.ViewModels.Checkout;
using RestSharp;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.Models.Checkout;


namespace DalvoZo.Core.Views.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>
    {
        private object FindResource(string key)
        {
            // Page resources win over application ones; a key found in neither makes the
            // application dictionary's indexer throw KeyNotFoundException.
            return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }

        private DataTemplate CreateBillingAddressItemTemplate()
        {
            // The factory runs once per realized cell, so each cell gets its own view tree, and
            // bindings without a source resolve against that cell's item.
            return new DataTemplate(() =>
            {
                var containerFrame = new Frame
                {
                    BackgroundColor = (Color)FindResource("WhiteColor")
                };
                containerFrame.SetBinding(Frame.BorderColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToBorderColorConverter")));
                containerFrame.CornerRadius = 6f;
                // Disabled items are hidden, not greyed out: InvertedBoolConverter turns Disabled
                // true into IsVisible false.
                containerFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Disabled", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
                containerFrame.Margin = new Thickness(0, 3);
                containerFrame.Style = (Style)FindResource("ContainerFrameStyle");

                var itemFrame = new Frame();
                // The command sits on the page view model, not on the item, so the binding climbs
                // to the nearest ancestor whose BindingContext is a CheckoutPageViewModel.
                itemFrame.SetBinding(TouchEffect.CommandProperty, new Binding("BillingAddressCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CheckoutPageViewModel))));
                // The "." path passes the whole item, so the command receives the address that was
                // tapped.
                itemFrame.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                itemFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
                // A dynamic resource keeps the touch animation colour in step with later changes
                // to TransparentBlackColor.
                itemFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
                itemFrame.BackgroundColor = Color.Transparent;
                itemFrame.Style = (Style)FindResource("ItemContainerFrameStyle");

                var itemLayout = new StackLayout
                {
                    Spacing = 4
                };

                var nameLabel = new Label
                {
                    FontSize = 14,
                    Style = (Style)FindResource("SemiBoldLabelStyle")
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToTextColorConverter")));
                itemLayout.Children.Add(nameLabel);

                var addressLabel = new Label
                {
                    CharacterSpacing = 0.5,
                    FontSize = 13,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    LineHeight = 1.1,
                    MaxLines = 3,
                    Style = (Style)FindResource("BaseLabelStyle")
                };
                addressLabel.SetBinding(Label.TextProperty, "Address");
                // Uses the same converter as the name label, so selection recolours both lines of
                // text along with the border.
                addressLabel.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToTextColorConverter")));
                itemLayout.Children.Add(addressLabel);

                itemFrame.Content = itemLayout;
                containerFrame.Content = itemFrame;

                // A ViewCell wrapper is needed because cell-based lists such as ListView expect
                // their item template to produce a Cell.
                return new ViewCell { View = containerFrame };
            });
        }
	}
}
