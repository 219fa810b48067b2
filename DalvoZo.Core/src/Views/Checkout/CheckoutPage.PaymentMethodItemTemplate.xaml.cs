/*
 * Builds the view for one payment-method row in code: an outer frame holds a tappable inner frame,
 * whose grid places a logo, name, description and fee. Styles, colors and converters are fetched
 * by key through FindResource, which throws if a key is missing. Bindings expect the row's context
 * to expose IsSelected, LogoUrl, Name, Description and Fee, while the tap command comes from the
 * nearest ancestor whose binding context is a CheckoutPageViewModel.
 */
#pragma warning disable 1591

namespace DalvoZo.Core.Views.Checkout {
    using System.Collections.Generic;
    using DalvoZo.Core.ViewModels.Checkout;
    using Xamarin.CommunityToolkit.Effects;
    using Xamarin.Forms;

    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel> {

        private sealed partial class ev {

            internal object LoadDataTemplate() {
                var outerFrame = new Frame();
                var itemFrame = new Frame();
                var grid = new Grid();
                var logoImage = new Image();
                var nameLabel = new Label();
                var descriptionLabel = new Label();
                var feeLabel = new Label();

                outerFrame.BackgroundColor = (Color)FindResource("WhiteColor");
                // Border color is derived from the item's IsSelected through a converter resource,
                // so the selected row can differ from the others.
                outerFrame.SetBinding(Frame.BorderColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToBorderColorConverter")));
                outerFrame.CornerRadius = 6;
                // Values set locally here take precedence over setters in ContainerFrameStyle, so
                // CornerRadius and BackgroundColor are not overridden by the style.
                outerFrame.Style = (Style)FindResource("ContainerFrameStyle");

                // The command lives on the page view model, not on the item, so this binding
                // resolves only when the row sits under an element whose context is a
                // CheckoutPageViewModel.
                itemFrame.SetBinding(TouchEffect.CommandProperty, new Binding("PaymentMethodCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CheckoutPageViewModel))));
                // The "." path passes the row's own item as the command parameter, telling the
                // command which method was tapped.
                itemFrame.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                TouchEffect.SetNativeAnimation(itemFrame, true);
                // A dynamic resource is resolved live, unlike FindResource, so a missing key here
                // does not throw.
                itemFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
                itemFrame.BackgroundColor = Color.Transparent;
                itemFrame.Padding = new Thickness(10);
                itemFrame.Style = (Style)FindResource("ItemContainerFrameStyle");

                // With a 40-wide logo and 6 of margin on each side, the first Auto column is 52
                // wide; the fee column sizes to its text, and the text column takes what remains.
                grid.SetValue(Grid.ColumnDefinitionsProperty, (new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*,Auto")));
                grid.ColumnSpacing = 8;
                grid.SetValue(Grid.RowDefinitionsProperty, (new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, *")));
                grid.RowSpacing = 4;

                // The logo stays in the default column 0 and spans both rows, so it sits beside
                // both name and description.
                Grid.SetRowSpan(logoImage, 2);
                logoImage.Aspect = Aspect.AspectFit;
                logoImage.HeightRequest = 40;
                logoImage.Margin = new Thickness(6, 0);
                logoImage.SetBinding(Image.SourceProperty, new Binding("LogoUrl"));
                logoImage.WidthRequest = 40;
                grid.Children.Add(logoImage);

                Grid.SetColumn(nameLabel, 1);
                nameLabel.FontSize = 14;
                nameLabel.Style = (Style)FindResource("SemiBoldLabelStyle");
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToTextColorConverter")));
                grid.Children.Add(nameLabel);

                Grid.SetColumn(descriptionLabel, 1);
                Grid.SetRow(descriptionLabel, 1);
                descriptionLabel.CharacterSpacing = 0.5;
                descriptionLabel.FontSize = 13;
                descriptionLabel.LineHeight = 1.1;
                descriptionLabel.Style = (Style)FindResource("BaseLabelStyle");
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                descriptionLabel.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToTextColorConverter")));
                grid.Children.Add(descriptionLabel);

                // The fee spans both rows in the last column and is centered vertically against
                // the two text lines.
                Grid.SetColumn(feeLabel, 2);
                Grid.SetRow(feeLabel, 0);
                Grid.SetRowSpan(feeLabel, 2);
                feeLabel.FontSize = 14;
                feeLabel.HorizontalOptions = LayoutOptions.End;
                feeLabel.Style = (Style)FindResource("SemiBoldLabelStyle");
                feeLabel.SetBinding(Label.TextProperty, new Binding("Fee"));
                feeLabel.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("IsSelectedOptionToTextColorConverter")));
                feeLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(feeLabel);

                itemFrame.Content = grid;
                outerFrame.Content = itemFrame;
                return outerFrame;
            }

            private object FindResource(string key) {
                // Parents are checked in order, and the first VisualElement or ResourceDictionary
                // holding the key wins.
                foreach (var parent in parentValues) {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var elementValue))
                        return elementValue;
                    if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
                        return dictionaryValue;
                }
                // Application resources are the last fallback and are skipped when no Application
                // is running.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                // A missing key fails the whole template load instead of leaving a property unset.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
