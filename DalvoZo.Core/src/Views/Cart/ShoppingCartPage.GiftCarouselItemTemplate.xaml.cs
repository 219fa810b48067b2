/*
 * Builds, in code, the view tree for one gift item in the shopping cart page's gift carousel: a
 * bordered frame around a three-row grid holding the image, the name, and a crossed-out price
 * above a fixed free label. Bindings without a source read from the gift item itself, while the
 * command, currency and size values come from the nearest ancestor whose binding context is the
 * `ShoppingCartPageViewModel`, located through `ViewModelSource`. Styles and converters are looked
 * up once, while the tree is built, by `FindStaticResource`. The item's `Selected` value drives
 * the border colour and the name's style and text colour through converters.
 */
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        public ShoppingCartPage() =>
            InitializeComponent();

        private sealed partial class GiftItemTemplate
        {
            /// <summary>
            /// Each call creates a new set of controls, so every carousel item gets its own tree,
            /// and the root frame is returned as an object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var giftFrame = new Frame();
                // No source is given here, so `Selected` is read from the gift item that the
                // carousel assigns as the binding context.
                giftFrame.SetBinding(Frame.BorderColorProperty, new Binding("Selected",
                    converter: (IValueConverter)FindStaticResource("GiftSelectedToBackgroundColorConverter")));
                giftFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");

                var itemGrid = new Grid();
                // The command comes from the page view model, while the "." parameter passes the
                // gift item itself, so the command receives the gift that was tapped.
                itemGrid.SetBinding(TouchEffect.CommandProperty, new Binding("GiftCommand",
                    source: ViewModelSource()));
                itemGrid.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                itemGrid.SetValue(TouchEffect.NativeAnimationProperty, true);
                // This colour is set as a dynamic resource, so it follows later changes to the
                // `TransparentBlackColor` resource, unlike the styles fetched once through
                // `FindStaticResource`.
                itemGrid.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
                itemGrid.Padding = new Thickness(10);
                // The first row sizes to the image, the second is a fixed 52 units for a name of
                // up to three lines, and the third is 38 units for the price and free label.
                itemGrid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 52 },
                    new RowDefinition { Height = 38 }
                };
                itemGrid.RowSpacing = 10;
                // With `OneTime`, the width is read only when the item is built, so items already
                // created keep their width if the view model value changes later.
                itemGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding("JCarouselFrameWidth",
                    BindingMode.OneTime, source: ViewModelSource()));

                var imageContainerFrame = new Frame
                {
                    CornerRadius = 9.4f,
                    Padding = new Thickness(0, 0, 0, 11)
                };
                imageContainerFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");
                // The negative margins stretch the image frame past the grid's padding of 10, up
                // to the outer frame's edges; the right edge is -8 on Android and -9 elsewhere.
                imageContainerFrame.Margin = Device.RuntimePlatform == Device.Android
                    ? new Thickness(-9, -9, -8, -11)
                    : new Thickness(-9, -9, -9, -11);

                var imageFrame = new Frame { CornerRadius = 0f };
                imageFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");

                var giftImage = new Image();
                giftImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("JCarouselImageHeight",
                    BindingMode.OneTime, source: ViewModelSource()));
                // This nested path goes through `DefaultPictureModel`, so when that value is null
                // the binding produces no source and the image stays empty.
                giftImage.SetBinding(Image.SourceProperty, new Binding("DefaultPictureModel.ImageUrl"));

                imageFrame.Content = giftImage;
                imageContainerFrame.Content = imageFrame;
                itemGrid.Children.Add(imageContainerFrame);

                var nameLabel = new Label
                {
                    FontSize = 13,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3
                };
                Grid.SetRow(nameLabel, 1);
                nameLabel.SetBinding(VisualElement.StyleProperty, new Binding("Selected",
                    converter: (IValueConverter)FindStaticResource("GiftSelectedToStyleConverter")));
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                // The text colour is bound locally after the style binding, so this value takes
                // priority over any text colour the style sets.
                nameLabel.SetBinding(Label.TextColorProperty, new Binding("Selected",
                    converter: (IValueConverter)FindStaticResource("GiftSelectedToTextColorConverter")));
                nameLabel.VerticalTextAlignment = TextAlignment.Center;
                itemGrid.Children.Add(nameLabel);

                var bottomContainer = new StackLayout { Spacing = 0 };
                Grid.SetRow(bottomContainer, 2);

                var priceContainer = new StackLayout { HorizontalOptions = LayoutOptions.Center };
                // The whole price row is hidden when the converter reports `PriceValue` as null or
                // empty.
                priceContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("PriceValue",
                    converter: (IValueConverter)FindStaticResource("IsNotNullOrEmptyConverter")));
                priceContainer.Orientation = StackOrientation.Horizontal;
                priceContainer.Spacing = 0;
                priceContainer.VerticalOptions = LayoutOptions.Center;

                var leftCurrencyLabel = new Label { FontSize = 13 };
                // The right-hand label reads the same `CurrencyPosition` through the non-inverted
                // converter, so that value decides which side of the number shows the currency.
                leftCurrencyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition",
                    converter: (IValueConverter)FindStaticResource("CurrencyPositionToInvertedBoolConverter"),
                    source: ViewModelSource()));
                leftCurrencyLabel.Style = (Style)FindStaticResource("MediumLabelStyle");
                leftCurrencyLabel.SetBinding(Label.TextProperty, new Binding("Currency", source: ViewModelSource()));
                leftCurrencyLabel.SetDynamicResource(Label.TextColorProperty, "Gray10");
                // Each of the four price labels is struck through, so the whole original price
                // appears crossed out above the free label.
                leftCurrencyLabel.TextDecorations = TextDecorations.Strikethrough;
                priceContainer.Children.Add(leftCurrencyLabel);

                var integerPartLabel = new Label { FontSize = 13 };
                integerPartLabel.Style = (Style)FindStaticResource("MediumLabelStyle");
                integerPartLabel.SetBinding(Label.TextProperty, new Binding("PriceValue.IntegerPart"));
                integerPartLabel.SetDynamicResource(Label.TextColorProperty, "Gray10");
                integerPartLabel.TextDecorations = TextDecorations.Strikethrough;
                priceContainer.Children.Add(integerPartLabel);

                // The smaller font and small top margin make the decimal part sit raised beside
                // the integer part, for example a large "12" followed by a small "99".
                var decimalPartLabel = new Label
                {
                    FontSize = 6.5,
                    Margin = new Thickness(2, 1.5, 2, 0)
                };
                decimalPartLabel.Style = (Style)FindStaticResource("MediumLabelStyle");
                decimalPartLabel.SetBinding(Label.TextProperty, new Binding("PriceValue.DecimalPart"));
                decimalPartLabel.SetDynamicResource(Label.TextColorProperty, "Gray10");
                decimalPartLabel.TextDecorations = TextDecorations.Strikethrough;
                priceContainer.Children.Add(decimalPartLabel);

                var rightCurrencyLabel = new Label { FontSize = 13 };
                rightCurrencyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition",
                    converter: (IValueConverter)FindStaticResource("CurrencyPositionToBoolConverter"),
                    source: ViewModelSource()));
                rightCurrencyLabel.Style = (Style)FindStaticResource("MediumLabelStyle");
                rightCurrencyLabel.SetBinding(Label.TextProperty, new Binding("Currency", source: ViewModelSource()));
                rightCurrencyLabel.SetDynamicResource(Label.TextColorProperty, "Gray10");
                rightCurrencyLabel.TextDecorations = TextDecorations.Strikethrough;
                priceContainer.Children.Add(rightCurrencyLabel);

                bottomContainer.Children.Add(priceContainer);

                var freeLabel = new Label
                {
                    FontSize = 15,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                freeLabel.Style = (Style)FindStaticResource("SemiBoldLabelStyle");
                // This text is fixed and has no visibility binding, so it shows on every gift
                // item, even when the price row is hidden.
                freeLabel.Text = "Gratuit";
                freeLabel.SetDynamicResource(Label.TextColorProperty, "Green");
                freeLabel.VerticalTextAlignment = TextAlignment.Center;
                bottomContainer.Children.Add(freeLabel);

                itemGrid.Children.Add(bottomContainer);
                giftFrame.Content = itemGrid;
                return giftFrame;
            }

            /// <summary>
            /// Each call creates a new source that searches upward for the first ancestor whose
            /// binding context is a `ShoppingCartPageViewModel`.
            /// </summary>
            private static RelativeBindingSource ViewModelSource() =>
                new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShoppingCartPageViewModel));

            /// <summary>
            /// Resources are resolved once, when the template is built, so later changes to these
            /// dictionaries do not reach controls that already exist.
            /// </summary>
            private object FindStaticResource(string key)
            {
                // `parentValues` is searched in order and the first `VisualElement` whose own
                // resources contain the key wins; entries that are not visual elements are
                // skipped.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // When no parent holds the key, the application-wide resource dictionary is the
                // last place searched.
                return Application.Current.Resources[key];
            }
        }
    }
}
