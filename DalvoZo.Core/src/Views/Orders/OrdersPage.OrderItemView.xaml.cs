/*
 * Builds the visual for one order entry in code and looks up styles, fonts and converters by key,
 * first in the page's resources and then in the application's. CreateOrderItemView puts a rounded
 * status pill, three caption and value rows and a split order total into a Grid. It wraps the Grid
 * in a tappable Frame, then in two more frames that add the card style and outer spacing. Item
 * bindings read the view's own BindingContext, while the currency and command bindings climb to
 * the ancestor OrdersPageViewModel. A missing resource key yields null, which the casts pass on
 * unchanged.
 */
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrdersPage : BaseContentPage<OrdersPageViewModel>
    {
        /// <summary>
        /// Each call builds a new, unshared tree. Bindings with no source resolve against the
        /// BindingContext the returned view inherits, so that object must expose OrderStatusIcon,
        /// CustomOrderNumber, OrderStatus, CreatedOn, OrderTotal and OrderTotalValue.
        /// </summary>
        private View CreateOrderItemView()
        {
            // This one source object is reused by the currency and command bindings. It walks up
            // the visual tree to the first ancestor whose BindingContext is an
            // OrdersPageViewModel, so those bindings resolve only after the view is attached under
            // such a context.
            var viewModelSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(OrdersPageViewModel));

            var statusLabel = new Label
            {
                Style = (Style)FindStaticResource("SemiBoldLabelStyle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            // SetDynamicResource keeps the colour tracking the "WhiteColor" entry if it changes
            // later, unlike the styles, which FindStaticResource reads only once.
            statusLabel.SetDynamicResource(Label.TextColorProperty, "WhiteColor");

            var statusIconSpan = new Span
            {
                FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
                FontSize = 15
            };
            statusIconSpan.SetBinding(Span.TextProperty, new Binding("OrderStatusIcon"));

            var separatorSpan = new Span { Text = "  " };

            var orderNumberSpan = new Span();
            // With CustomOrderNumber 1042 the span reads "COMANDA #1042".
            orderNumberSpan.SetBinding(Span.TextProperty, new Binding("CustomOrderNumber", stringFormat: "COMANDA #{0}"));

            var formattedText = new FormattedString();
            formattedText.Spans.Add(statusIconSpan);
            formattedText.Spans.Add(separatorSpan);
            formattedText.Spans.Add(orderNumberSpan);
            // The label's text is the three spans in order: the status glyph in the FontAwesome
            // family, two spaces, then the order number.
            statusLabel.FormattedText = formattedText;

            // CornerRadius 13 is half of HeightRequest 26, which makes the ends of the pill fully
            // round.
            var statusFrame = new Frame
            {
                CornerRadius = 13f,
                HeightRequest = 26,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 6),
                Padding = new Thickness(10, 0),
                Style = (Style)FindStaticResource("ContainerFrameStyle"),
                Content = statusLabel
            };
            // Background and border are bound to the same status colour, so the pill draws as one
            // solid shape.
            statusFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("OrderStatusColor"));
            statusFrame.SetBinding(Frame.BorderColorProperty, new Binding("OrderStatusColor"));

            var orderStatusCaption = new Label
            {
                Style = (Style)FindStaticResource("BaseLabelStyle"),
                Text = "Stare comandă:"
            };
            // The status frame has no SetRow call, so it stays in row 0, and rows 1 to 3 hold the
            // caption and value pairs. No columns are defined, so each caption and its value share
            // one cell and are kept apart only by the value's End alignment.
            Grid.SetRow(orderStatusCaption, 1);
            orderStatusCaption.SetDynamicResource(Label.TextColorProperty, "BlackColor");

            var orderStatusValue = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)FindStaticResource("BaseLabelStyle")
            };
            Grid.SetRow(orderStatusValue, 1);
            orderStatusValue.SetBinding(Label.TextProperty, new Binding("OrderStatus"));

            var orderDateCaption = new Label
            {
                Style = (Style)FindStaticResource("BaseLabelStyle"),
                Text = "Data comenzii:"
            };
            Grid.SetRow(orderDateCaption, 2);
            orderDateCaption.SetDynamicResource(Label.TextColorProperty, "BlackColor");

            var orderDateValue = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)FindStaticResource("BaseLabelStyle")
            };
            Grid.SetRow(orderDateValue, 2);
            // The custom format gives the day without a leading zero, a two-digit month, a
            // four-digit year and 24-hour time.
            orderDateValue.SetBinding(Label.TextProperty, new Binding("CreatedOn", stringFormat: "{0:d.MM.yyyy HH:mm}"));

            var orderTotalCaption = new Label
            {
                Style = (Style)FindStaticResource("BaseLabelStyle"),
                Text = "Total comandă:"
            };
            Grid.SetRow(orderTotalCaption, 3);

            var orderTotalText = new Label
            {
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(orderTotalText, 3);
            // This plain OrderTotal label and the split layout below share row 3. Both switch
            // visibility on the same OrderTotalValue path, through the IsNullOrEmpty and
            // IsNotNullOrEmpty converters.
            orderTotalText.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderTotalValue", converter: (IValueConverter)FindStaticResource("IsNullOrEmptyConverter")));
            orderTotalText.Style = (Style)FindStaticResource("BaseLabelStyle");
            orderTotalText.SetBinding(Label.TextProperty, new Binding("OrderTotal"));

            var orderTotalLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(orderTotalLayout, 3);
            orderTotalLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderTotalValue", converter: (IValueConverter)FindStaticResource("IsNotNullOrEmptyConverter")));
            orderTotalLayout.Orientation = StackOrientation.Horizontal;
            orderTotalLayout.Spacing = 0;

            var currencyBeforeLabel = new Label { FontSize = 14 };
            // Both currency labels bind CurrencyPosition on the page view model. One uses the
            // inverted converter and the other the plain one, so the currency text shows either
            // before or after the amount.
            currencyBeforeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition", converter: (IValueConverter)FindStaticResource("CurrencyPositionToInvertedBoolConverter"), source: viewModelSource));
            currencyBeforeLabel.Style = (Style)FindStaticResource("BaseLabelStyle");
            currencyBeforeLabel.SetBinding(Label.TextProperty, new Binding("Currency", source: viewModelSource));
            orderTotalLayout.Children.Add(currencyBeforeLabel);

            var integerPartLabel = new Label
            {
                FontSize = 14,
                Style = (Style)FindStaticResource("BaseLabelStyle")
            };
            // The integer part is drawn at size 14, and the decimal part below at size 7 with a
            // 2-unit top margin. Together they render the cents as a smaller figure beside the
            // whole amount.
            integerPartLabel.SetBinding(Label.TextProperty, new Binding("OrderTotalValue.IntegerPart"));
            orderTotalLayout.Children.Add(integerPartLabel);

            var decimalPartLabel = new Label
            {
                FontSize = 7,
                Margin = new Thickness(2, 2, 2, 0),
                Style = (Style)FindStaticResource("BaseLabelStyle")
            };
            decimalPartLabel.SetBinding(Label.TextProperty, new Binding("OrderTotalValue.DecimalPart"));
            orderTotalLayout.Children.Add(decimalPartLabel);

            var currencyAfterLabel = new Label { FontSize = 14 };
            currencyAfterLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrencyPosition", converter: (IValueConverter)FindStaticResource("CurrencyPositionToBoolConverter"), source: viewModelSource));
            currencyAfterLabel.Style = (Style)FindStaticResource("BaseLabelStyle");
            currencyAfterLabel.SetBinding(Label.TextProperty, new Binding("Currency", source: viewModelSource));
            orderTotalLayout.Children.Add(currencyAfterLabel);

            // Row 0 sizes to the status pill, and the three star rows split the remaining height
            // equally.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                },
                RowSpacing = 3
            };
            // The order of adding does not place the children, because Grid.SetRow does. It only
            // sets the drawing order within a shared cell, so the total layout draws above the
            // total text.
            grid.Children.Add(statusFrame);
            grid.Children.Add(orderStatusCaption);
            grid.Children.Add(orderStatusValue);
            grid.Children.Add(orderDateCaption);
            grid.Children.Add(orderDateValue);
            grid.Children.Add(orderTotalCaption);
            grid.Children.Add(orderTotalText);
            grid.Children.Add(orderTotalLayout);

            var touchFrame = new Frame();
            // A tap runs the page view model's OrderCommand. The "." path passes the whole item
            // BindingContext as the command parameter.
            touchFrame.SetBinding(TouchEffect.CommandProperty, new Binding("OrderCommand", source: viewModelSource));
            touchFrame.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
            touchFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
            touchFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
            // A transparent background lets the surrounding container frame show through, while
            // the native animation colour gives the press feedback.
            touchFrame.BackgroundColor = Color.Transparent;
            touchFrame.Padding = new Thickness(16, 10);
            touchFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");
            touchFrame.Content = grid;

            var containerFrame = new Frame
            {
                Style = (Style)FindStaticResource("ContainerFrameStyle"),
                Content = touchFrame
            };

            // This outer frame is transparent and has no shadow. Its 16 by 3 padding spaces the
            // styled card from its neighbours.
            return new Frame
            {
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent,
                HasShadow = false,
                Padding = new Thickness(16, 3),
                Content = containerFrame
            };
        }

        /// <summary>
        /// The page's own Resources are searched first, so a key defined there wins over the same
        /// key in Application resources. The method returns null when the key is in neither
        /// dictionary or when there is no current Application.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
