/*
 * Builds, in code, the view for one pickup point row in the checkout list: an outer frame whose
 * border marks selection, a tappable inner frame, and a three-column grid with an image, the name
 * and description, and either a "Gratuit" label or a price. Data and selection colouring bind to
 * the row item itself. The tap command, currency symbol and currency position bind to the nearest
 * ancestor whose binding context is a CheckoutPageViewModel. Styles, colours and converters come
 * from the application resource dictionary by key, so every key used here must be registered
 * before LoadDataTemplate runs.
 */
using DalvoZo.Core.ViewModels.Checkout;
using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Checkout
{
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>
    {
        private sealed partial class PickupPointDataTemplate
        {
            /// <summary>
            /// Builds a new element tree on each call, so no view instance is shared between rows;
            /// the outer Frame is the returned root.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var container = new Frame
                {
                    BackgroundColor = GetResource<Color>("WhiteColor"),
                    CornerRadius = 6f,
                    Style = GetResource<Style>("ContainerFrameStyle")
                };
                // Selection is shown through the border colour, which the converter derives from
                // the item's IsSelected.
                container.SetBinding(Frame.BorderColorProperty, new Binding("IsSelected", converter: GetResource<IValueConverter>("IsSelectedOptionToBorderColorConverter")));

                var itemFrame = new Frame
                {
                    BackgroundColor = Color.Transparent,
                    Style = GetResource<Style>("ItemContainerFrameStyle")
                };
                // The command lives on the page view model, not the item, while the parameter
                // binds to "." (the item itself), so the command receives the exact pickup point
                // that was tapped.
                itemFrame.SetBinding(TouchEffect.CommandProperty, new Binding("PickupPointCommand", source: CreateViewModelSource()));
                itemFrame.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                itemFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
                // A dynamic resource keeps the touch animation colour following later changes to
                // that key, unlike the one-time GetResource lookups.
                itemFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");

                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    ColumnSpacing = 6,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    RowSpacing = 4
                };

                var image = new Image
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                // Spanning both rows in column 0 keeps the image vertically centred beside the
                // name and description.
                Grid.SetColumn(image, 0);
                Grid.SetRow(image, 0);
                Grid.SetRowSpan(image, 2);
                image.SetBinding(Image.SourceProperty, "ImageUrl");
                grid.Children.Add(image);

                var nameLabel = CreateLabel(14, "SemiBoldLabelStyle");
                // No row is set, so the name sits in row 0 by default, above the description.
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, "Name");
                grid.Children.Add(nameLabel);

                var descriptionLabel = CreateLabel(13, "BaseLabelStyle");
                Grid.SetColumn(descriptionLabel, 1);
                Grid.SetRow(descriptionLabel, 1);
                descriptionLabel.CharacterSpacing = 0.5;
                descriptionLabel.LineHeight = 1.1;
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                grid.Children.Add(descriptionLabel);

                var freeLabel = CreateLabel(14, "SemiBoldLabelStyle");
                Grid.SetColumn(freeLabel, 2);
                Grid.SetRow(freeLabel, 0);
                Grid.SetRowSpan(freeLabel, 2);
                freeLabel.HorizontalOptions = LayoutOptions.End;
                freeLabel.VerticalOptions = LayoutOptions.Center;
                freeLabel.Margin = new Thickness(10, 0, 0, 0);
                freeLabel.Text = "Gratuit";
                // The label shows only when both inputs agree: PickupFeeValue is null or empty and
                // PickupFee is not. The price layout below shares the same cell but needs
                // PickupFeeValue to be non-empty, so the two cannot show together. If both fee
                // values are empty, neither shows.
                freeLabel.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
                {
                    Converter = GetResource<IMultiValueConverter>("AllTrueConverter"),
                    Bindings =
                    {
                        new Binding("PickupFeeValue", converter: GetResource<IValueConverter>("IsNullOrEmptyConverter")),
                        new Binding("PickupFee", converter: GetResource<IValueConverter>("IsNotNullOrEmptyConverter"))
                    }
                });
                grid.Children.Add(freeLabel);

                var feeLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10, 0, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                Grid.SetColumn(feeLayout, 2);
                Grid.SetRow(feeLayout, 0);
                Grid.SetRowSpan(feeLayout, 2);
                feeLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("PickupFeeValue", converter: GetResource<IValueConverter>("IsNotNullOrEmptyConverter")));

                var leadingCurrencyLabel = CreateLabel(14, "SemiBoldLabelStyle");
                // This label and the trailing one read the same CurrencyPosition through
                // differently named converters, which decides whether the symbol sits before or
                // after the amount.
                leadingCurrencyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition", converter: GetResource<IValueConverter>("CurrencyPositionToInvertedBoolConverter"), source: CreateViewModelSource()));
                leadingCurrencyLabel.SetBinding(Label.TextProperty, new Binding("Currency", source: CreateViewModelSource()));
                feeLayout.Children.Add(leadingCurrencyLabel);

                var integerPartLabel = CreateLabel(14, "SemiBoldLabelStyle");
                integerPartLabel.SetBinding(Label.TextProperty, "PickupFeeValue.IntegerPart");
                feeLayout.Children.Add(integerPartLabel);

                // The smaller font and top margin draw the decimal part smaller and slightly lower
                // than the integer part beside it.
                var decimalPartLabel = CreateLabel(7, "SemiBoldLabelStyle");
                decimalPartLabel.Margin = new Thickness(2, 2, 2, 0);
                decimalPartLabel.SetBinding(Label.TextProperty, "PickupFeeValue.DecimalPart");
                feeLayout.Children.Add(decimalPartLabel);

                var trailingCurrencyLabel = CreateLabel(14, "SemiBoldLabelStyle");
                trailingCurrencyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition", converter: GetResource<IValueConverter>("CurrencyPositionToBoolConverter"), source: CreateViewModelSource()));
                trailingCurrencyLabel.SetBinding(Label.TextProperty, new Binding("Currency", source: CreateViewModelSource()));
                feeLayout.Children.Add(trailingCurrencyLabel);

                grid.Children.Add(feeLayout);

                // Nesting order is grid inside the tappable frame inside the bordered frame, so
                // the touch effect covers the whole row inside the border.
                itemFrame.Content = grid;
                container.Content = itemFrame;
                return container;
            }

            /// <summary>
            /// Every label made here binds its text colour to the item's IsSelected. Because
            /// FontSize is a local value, it wins over any font size set in the style.
            /// </summary>
            private static Label CreateLabel(double fontSize, string styleKey)
            {
                var label = new Label
                {
                    FontSize = fontSize,
                    Style = GetResource<Style>(styleKey)
                };
                label.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: GetResource<IValueConverter>("IsSelectedOptionToTextColorConverter")));
                return label;
            }

            private static RelativeBindingSource CreateViewModelSource()
            {
                // Walks up the visual tree to the first ancestor whose BindingContext is a
                // CheckoutPageViewModel, so these bindings only resolve once the row is placed
                // inside the page.
                return new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CheckoutPageViewModel));
            }

            private static T GetResource<T>(string key)
            {
                // Reads only application-level resources. A missing key makes the indexer throw,
                // and a value of the wrong type makes the cast throw.
                return (T)Application.Current.Resources[key];
            }
        }
    }
}
