/*
 * Builds, in code, the visual tree for one saved-card item: a styled Frame around a five-row Grid.
 * The Grid holds a title, three caption/value label pairs bound to CardName, CardNumber and
 * TokenExpirationDate, and a delete button. The button's touch command is bound to
 * RemoveCardCommand on the nearest ancestor CardsPageViewModel, with the card item itself as the
 * parameter. Every style is looked up by key through GetStyle, which reads the application's
 * resources.
 */
using DalvoZo.Core.Models;
using DalvoZo.Core.Models.Appointments;
using DalvoZo.Core.Resources.Localization;
using DalvoZo.Core.ViewModels.Payment;
using DalvoZo.Core.Views.MapSearch;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    public sealed partial class CardsPage : BaseContentPage<CardsPageViewModel>
    {
        private sealed partial class CardTemplate
        {
            /// <summary>
            /// Each call creates a new, independent set of controls and returns the outer Frame.
            /// The item holds no data itself: every binding resolves against whatever
            /// BindingContext the returned Frame inherits.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cardFrame = new Frame();
                cardFrame.Style = GetStyle("ItemContainerFrameStyle");

                var cardGrid = new Grid();
                // Rows 0 and 4 (title and button) size to their content. Rows 1 to 3 are Star rows
                // that split the remaining height equally between the three caption/value pairs.
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowSpacing = 4d;

                var titleLabel = new Label
                {
                    FontSize = 17d,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0d, 0d, 0d, 6d),
                    Style = GetStyle("TitleLabelStyle")
                };
                // Grid.SetRow is never called for the title, so it stays in the default row 0.
                titleLabel.SetBinding(Label.TextProperty, new Binding("CardName"));
                cardGrid.Children.Add(titleLabel);

                var nameCaptionLabel = new Label
                {
                    Style = GetStyle("BaseLabelStyle"),
                    Text = "Nume card:"
                };
                // No columns are defined, so the caption and its value share the single cell of
                // row 1. The value's HorizontalOptions End pushes it to the right edge so the two
                // don't sit on top of each other.
                Grid.SetRow(nameCaptionLabel, 1);
                // A local dynamic resource takes precedence over the style's TextColor. The colour
                // also follows the BlackColor resource if it is replaced at runtime.
                nameCaptionLabel.SetDynamicResource(Label.TextColorProperty, "BlackColor");
                cardGrid.Children.Add(nameCaptionLabel);

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    Style = GetStyle("BaseLabelStyle")
                };
                Grid.SetRow(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, new Binding("CardName"));
                cardGrid.Children.Add(nameLabel);

                var numberCaptionLabel = new Label
                {
                    Style = GetStyle("BaseLabelStyle"),
                    Text = "Număr card:"
                };
                Grid.SetRow(numberCaptionLabel, 2);
                numberCaptionLabel.SetDynamicResource(Label.TextColorProperty, "BlackColor");
                cardGrid.Children.Add(numberCaptionLabel);

                var numberLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    Style = GetStyle("BaseLabelStyle")
                };
                Grid.SetRow(numberLabel, 2);
                numberLabel.SetBinding(Label.TextProperty, new Binding("CardNumber"));
                cardGrid.Children.Add(numberLabel);

                var expiryCaptionLabel = new Label
                {
                    Style = GetStyle("BaseLabelStyle"),
                    Text = "Data de expirare:"
                };
                Grid.SetRow(expiryCaptionLabel, 3);
                expiryCaptionLabel.SetDynamicResource(Label.TextColorProperty, "BlackColor");
                cardGrid.Children.Add(expiryCaptionLabel);

                var expiryDateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    Style = GetStyle("BaseLabelStyle")
                };
                Grid.SetRow(expiryDateLabel, 3);
                // The d.MM.yyyy format prints the day without a leading zero, the month with two
                // digits and a four-digit year. For example, day 5 of month 3 renders as 5.03
                // followed by the year.
                expiryDateLabel.SetBinding(Label.TextProperty, new Binding("TokenExpirationDate", stringFormat: "{0:d.MM.yyyy}"));
                cardGrid.Children.Add(expiryDateLabel);

                var deleteButtonFrame = new Frame
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0d, 6d, 0d, 0d),
                    Style = GetStyle("SmallPrimaryButtonFrameStyle")
                };
                Grid.SetRow(deleteButtonFrame, 4);

                var deleteButtonContainer = new Frame();
                // The item's own BindingContext is the card, so the command is looked up on the
                // first ancestor whose BindingContext is a CardsPageViewModel. The "." binding
                // passes the whole card item as the command parameter.
                deleteButtonContainer.SetBinding(
                    TouchEffect.CommandProperty,
                    new Binding(
                        "RemoveCardCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CardsPageViewModel))));
                deleteButtonContainer.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                // Plays the platform's native touch animation, tinted with the
                // TransparentWhiteColor resource.
                TouchEffect.SetNativeAnimation(deleteButtonContainer, true);
                deleteButtonContainer.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");
                deleteButtonContainer.BackgroundColor = Color.Transparent;
                deleteButtonContainer.Padding = new Thickness(12d, 4d);
                deleteButtonContainer.Style = GetStyle("ContainerFrameStyle");

                var deleteButtonLabel = new Label
                {
                    Style = GetStyle("SmallPrimaryButtonLabelStyle"),
                    Text = "Ștergere"
                };

                deleteButtonContainer.Content = deleteButtonLabel;
                // The outer Frame gives the button its styled shape. The inner transparent Frame
                // carries the touch effect and padding, so taps anywhere in the padded area
                // trigger the command.
                deleteButtonFrame.Content = deleteButtonContainer;
                cardGrid.Children.Add(deleteButtonFrame);

                cardFrame.Content = cardGrid;
                return cardFrame;
            }

            private static Style GetStyle(string key)
            {
                // Returns null when the key is missing or its value is not a Style, and the
                // control then keeps its default look. Application.Current must already exist when
                // this is called.
                return Application.Current.Resources.TryGetValue(key, out var value) ? value as Style : null;
            }
        }
    }
}
