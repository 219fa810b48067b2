/*
 * Builds the product-attributes popup in code: converters go into the page's resources first, then
 * frames, a bound attribute list, cancel and add buttons, and a busy overlay bound to the view
 * model. The converters must be registered before any `FindStaticResource` call that needs them.
 */
using DalvoZo.Core.Domain;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductAttributesPopupPage : BasePopupPage<ViewModels.Products.ProductAttributesPopupPageViewModel>
    {
        private Grid PopupGrid;

        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("ZeroValue", 0m);
            resources.Add("IsAddToShoppingCartToTextConverter", new BoolToObjectConverter
            {
                FalseObject = "Adaugă în dorințe",
                TrueObject = "Adaugă în coș"
            });

            var currencyPositionToBoolConverter = new EnumToBoolConverter();
            currencyPositionToBoolConverter.TrueValues.Add(CurrencyPosition.End);
            currencyPositionToBoolConverter.TrueValues.Add(CurrencyPosition.End);
            resources.Add("CurrencyPositionToBoolConverter", currencyPositionToBoolConverter);

            var currencyPositionEnumConverter = new EnumToBoolConverter();
            currencyPositionEnumConverter.TrueValues.Add(CurrencyPosition.End);
            currencyPositionEnumConverter.TrueValues.Add(CurrencyPosition.End);
            resources.Add("CurrencyPositionToInvertedBoolConverter", new MultiConverter
            {
                currencyPositionEnumConverter,
                new InvertedBoolConverter()
            });
            resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
            resources.Add("IsNotNullOrEmptyConverter", new IsNotNullOrEmptyConverter());

            HasSystemPadding = false;
            Animation = new MoveAnimation
            {
                DurationIn = 350,
                DurationOut = 250,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom
            };

            PopupGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.End
            };

            var topFrame = new Frame
            {
                CornerRadius = 20,
                Style = FindStaticResource<Style>("ContainerFrameStyle")
            };
            topFrame.SetDynamicResource(Frame.BorderColorProperty, "WhiteColor");
            PopupGrid.Children.Add(topFrame);

            var contentLayout = new AbsoluteLayout();
            Grid.SetRow(contentLayout, 0);
            Grid.SetRowSpan(contentLayout, 2);

            var containerFrame = new Frame
            {
                CornerRadius = 0,
                Margin = new Thickness(0, 20, 0, 0),
                Style = FindStaticResource<Style>("ContainerFrameStyle")
            };
            AbsoluteLayout.SetLayoutBounds(containerFrame, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(containerFrame, AbsoluteLayoutFlags.All);
            containerFrame.SetDynamicResource(Frame.BorderColorProperty, "WhiteColor");

            var containerGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };

            var scrollView = new ScrollView
            {
                Padding = new Thickness(16, 0),
                Style = FindStaticResource<Style>("BaseScrollViewStyle")
            };

            var contentStack = new StackLayout { Spacing = 16 };

            var nameLabel = new Label
            {
                HeightRequest = 46,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                Style = FindStaticResource<Style>("MediumLabelStyle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "ProductDetails.Name");
            contentStack.Children.Add(nameLabel);

            var attributesFrame = new Frame
            {
                Style = FindStaticResource<Style>("ItemContainerFrameStyle")
            };
            attributesFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray14");
            attributesFrame.SetDynamicResource(Frame.BorderColorProperty, "Gray14");

            var attributesLayout = new StackLayout
            {
                Style = FindStaticResource<Style>("ListStackLayoutStyle")
            };
            attributesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ProductAttributes");
            var attributeTemplate = new ProductAttributeTemplate { root = this };
            BindableLayout.SetItemTemplate(attributesLayout, new DataTemplate(attributeTemplate.LoadDataTemplate));
            attributesFrame.Content = attributesLayout;
            contentStack.Children.Add(attributesFrame);

            scrollView.Content = contentStack;
            containerGrid.Children.Add(scrollView);

            var buttonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(16),
                Spacing = 6
            };
            Grid.SetRow(buttonsLayout, 1);

            var cancelFrame = new Frame
            {
                Style = FindStaticResource<Style>("SecondaryButtonFrameStyle")
            };
            var cancelTouchFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(16, 10),
                Style = FindStaticResource<Style>("ContainerFrameStyle")
            };
            cancelTouchFrame.SetBinding(TouchEffect.CommandProperty, "CancelCommand");
            TouchEffect.SetNativeAnimation(cancelTouchFrame, true);
            cancelTouchFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");
            cancelTouchFrame.Content = new Label
            {
                Style = FindStaticResource<Style>("SecondaryButtonLabelStyle"),
                Text = "Anulează"
            };
            cancelFrame.Content = cancelTouchFrame;
            buttonsLayout.Children.Add(cancelFrame);

            var addToCartFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = FindStaticResource<Style>("PrimaryButtonFrameStyle")
            };
            addToCartFrame.SetBinding(VisualElement.BackgroundColorProperty, "SecondColor");

            var addToCartTouchFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(16, 10),
                Style = FindStaticResource<Style>("ContainerFrameStyle")
            };
            addToCartTouchFrame.SetBinding(TouchEffect.CommandProperty, "AddToCartCommand");
            TouchEffect.SetNativeAnimation(addToCartTouchFrame, true);
            addToCartTouchFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");

            var addToCartLabel = new Label
            {
                Style = FindStaticResource<Style>("PrimaryButtonLabelStyle")
            };
            addToCartLabel.SetBinding(Label.TextProperty, new Binding("IsAddToShoppingCart", converter: FindStaticResource<IValueConverter>("IsAddToShoppingCartToTextConverter")));
            addToCartLabel.SetBinding(Label.TextColorProperty, "FontColor");
            addToCartTouchFrame.Content = addToCartLabel;
            addToCartFrame.Content = addToCartTouchFrame;
            buttonsLayout.Children.Add(addToCartFrame);

            containerGrid.Children.Add(buttonsLayout);
            containerFrame.Content = containerGrid;
            contentLayout.Children.Add(containerFrame);

            var busyBoxView = new BoxView
            {
                Style = FindStaticResource<Style>("BusyBoxViewStyle")
            };
            AbsoluteLayout.SetLayoutBounds(busyBoxView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(busyBoxView, AbsoluteLayoutFlags.All);
            busyBoxView.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            contentLayout.Children.Add(busyBoxView);

            var busyIndicator = new ActivityIndicator
            {
                Style = FindStaticResource<Style>("SecondaryActivityIndicatorStyle")
            };
            AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rectangle(0.5, 0.5, -1, -1));
            AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.PositionProportional);
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            contentLayout.Children.Add(busyIndicator);

            PopupGrid.Children.Add(contentLayout);
            Content = PopupGrid;
        }

        /// <summary>
        /// Checks page resources before application resources and casts the value to T. A missing
        /// key throws `KeyNotFoundException`, and a mismatched type fails the cast.
        /// </summary>
        private T FindStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
