/*
 * Builds in code the card shown for each product on the compare page. The card has an image, a
 * name, a price row and a specification list inside a tappable frame, with a round remove button
 * placed over it. Bindings given only a path read from the product item's own binding context.
 * CreateViewModelBinding reaches up to the page's CompareProductsPageViewModel for shared values
 * such as frame width, currency and the two commands. Styles and converters come from
 * FindStaticResource, while colours are set as dynamic resources so they follow later resource
 * changes.
 */
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CompareProductsPage : BaseContentPage<CompareProductsPageViewModel>
    {
        public CompareProductsPage()
        {
            InitializeComponent();
        }

        private View CreateCompareProductView()
        {
            var productImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 10),
                VerticalOptions = LayoutOptions.Start
            };
            // Height and width both bind to CompareProductFrameWidth, which gives a square image
            // as wide as the card. OneTime means the size is read once, so later changes to that
            // property will not resize an existing card.
            productImage.SetBinding(VisualElement.HeightRequestProperty, CreateViewModelBinding("CompareProductFrameWidth", BindingMode.OneTime));
            productImage.SetBinding(Image.SourceProperty, "ImageUrl");
            productImage.SetBinding(VisualElement.WidthRequestProperty, CreateViewModelBinding("CompareProductFrameWidth", BindingMode.OneTime));

            var nameLabel = new Label
            {
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(16, 0),
                Style = (Style)FindStaticResource("SemiBoldLabelStyle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var fromPriceLabel = CreatePriceLabel(13);
            // The "De la " prefix is shown only when the item reports HasFromPrice.
            fromPriceLabel.SetBinding(VisualElement.IsVisibleProperty, "HasFromPrice");
            fromPriceLabel.Text = "De la ";

            var currencyBeforeLabel = CreatePriceLabel(13);
            // Both currency labels read the same page-level CurrencyPosition and Currency. Each
            // one's visibility comes from its own converter, so which side shows the currency is
            // decided entirely by those two converters.
            currencyBeforeLabel.SetBinding(VisualElement.IsVisibleProperty, CreateViewModelBinding("CurrencyPosition", converter: (IValueConverter)FindStaticResource("CurrencyPositionToInvertedBoolConverter")));
            currencyBeforeLabel.SetBinding(Label.TextProperty, CreateViewModelBinding("Currency"));

            var integerPartLabel = CreatePriceLabel(13);
            integerPartLabel.SetBinding(Label.TextProperty, "PriceValue.IntegerPart");

            // The decimal part uses half the integer part's size (6.5 against 13), and its 2-unit
            // top margin shifts it within the row.
            var decimalPartLabel = CreatePriceLabel(6.5);
            decimalPartLabel.Margin = new Thickness(2, 2, 2, 0);
            decimalPartLabel.SetBinding(Label.TextProperty, "PriceValue.DecimalPart");

            var currencyAfterLabel = CreatePriceLabel(13);
            currencyAfterLabel.SetBinding(VisualElement.IsVisibleProperty, CreateViewModelBinding("CurrencyPosition", converter: (IValueConverter)FindStaticResource("CurrencyPositionToBoolConverter")));
            currencyAfterLabel.SetBinding(Label.TextProperty, CreateViewModelBinding("Currency"));

            // Spacing 0 keeps prefix, currency, integer and decimals touching, so together they
            // read as one price string.
            var priceLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(16, 6),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = { fromPriceLabel, currencyBeforeLabel, integerPartLabel, decimalPartLabel, currencyAfterLabel }
            };

            var specificationsLayout = new StackLayout { Spacing = 6 };
            specificationsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Specifications");
            // Each specification in the item's Specifications list gets a view from
            // CreateSpecificationView, which is passed as the template factory.
            BindableLayout.SetItemTemplate(specificationsLayout, new DataTemplate(CreateSpecificationView));

            var productTouchFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                Style = (Style)FindStaticResource("ContainerFrameStyle"),
                Content = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 6),
                    Spacing = 6,
                    Children = { productImage, nameLabel, priceLayout, specificationsLayout }
                }
            };
            productTouchFrame.SetBinding(TouchEffect.CommandProperty, CreateViewModelBinding("ProductCommand"));
            // The path "." passes the product item itself, the frame's binding context, as the
            // parameter of the page's ProductCommand.
            productTouchFrame.SetBinding(TouchEffect.CommandParameterProperty, ".");
            TouchEffect.SetNativeAnimation(productTouchFrame, true);
            productTouchFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");

            // The outer frame holds the platform-dependent border, and the inner productTouchFrame
            // carries the touch effect and its press animation. The border is white on Android and
            // transparent elsewhere.
            var productFrame = new Frame
            {
                BorderColor = Device.RuntimePlatform == Device.Android ? (Color)FindStaticResource("WhiteColor") : Color.Transparent,
                Style = (Style)FindStaticResource("ContainerFrameStyle"),
                Content = productTouchFrame
            };
            // Bounds (0,0,1,1) with all-proportional flags make the product frame fill the whole
            // AbsoluteLayout.
            AbsoluteLayout.SetLayoutBounds(productFrame, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(productFrame, AbsoluteLayoutFlags.All);
            productFrame.SetBinding(VisualElement.WidthRequestProperty, CreateViewModelBinding("CompareProductFrameWidth", BindingMode.OneTime));

            var removeLabel = new Label
            {
                FontSize = 16,
                Padding = new Thickness(4, 0),
                Style = (Style)FindStaticResource("BaseIconLabelStyle"),
                Text = "\uF00D"
            };
            removeLabel.SetDynamicResource(Label.TextColorProperty, "DarkBackgroundColor");

            var removeTouchFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                Style = (Style)FindStaticResource("ContainerFrameStyle"),
                Content = removeLabel
            };
            // Like the product tap, this passes the item to the page's remove command, so the
            // command knows which product to take off the list.
            removeTouchFrame.SetBinding(TouchEffect.CommandProperty, CreateViewModelBinding("RemoveProductFromCompareListCommand"));
            removeTouchFrame.SetBinding(TouchEffect.CommandParameterProperty, ".");
            TouchEffect.SetNativeAnimation(removeTouchFrame, true);
            removeTouchFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");

            // CornerRadius 13 is half of the 26×26 size, which turns the button into a circle.
            var removeFrame = new Frame
            {
                CornerRadius = 13,
                HeightRequest = 26,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(6),
                Style = (Style)FindStaticResource("ContainerFrameStyle"),
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 26,
                Content = removeTouchFrame
            };
            // X is proportional, so 1 pins the button to the right edge. Y is not in the flags, so
            // 0 is an absolute offset from the top.
            AbsoluteLayout.SetLayoutBounds(removeFrame, new Rectangle(1, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(removeFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.SizeProportional);
            removeFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray14");

            // removeFrame is added after productFrame, so it is drawn on top of the card.
            return new AbsoluteLayout
            {
                Children = { productFrame, removeFrame }
            };
        }

        /// <summary>
        /// Shared factory for the price row. It applies the semi-bold style and the dynamic
        /// PrimaryColor so that only the font size differs per label.
        /// </summary>
        private Label CreatePriceLabel(double fontSize)
        {
            var label = new Label
            {
                FontSize = fontSize,
                Style = (Style)FindStaticResource("SemiBoldLabelStyle")
            };
            label.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            return label;
        }

        /// <summary>
        /// FindAncestorBindingContext walks up from the bound element to the first ancestor whose
        /// BindingContext is a CompareProductsPageViewModel. This lets views inside an item
        /// template bind to page-level properties and commands instead of the item.
        /// </summary>
        private static Binding CreateViewModelBinding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null)
        {
            return new Binding(path, mode, converter, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CompareProductsPageViewModel)));
        }

        /// <summary>
        /// Resolves a key from the page's own Resources first and otherwise from
        /// Application.Current.Resources. A page-level entry therefore overrides an
        /// application-wide entry with the same key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
