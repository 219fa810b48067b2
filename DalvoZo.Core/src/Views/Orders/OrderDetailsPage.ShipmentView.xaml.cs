/*
 * Builds, in code, a card for one shipment of an order: a header with the shipment Id, a tappable
 * tracking-number label, a list of the shipment's items and a list of its events. Every relative
 * binding path names a ShipmentDetailsModel member, so the returned Frame expects a shipment as
 * its BindingContext. Tapping the tracking label runs the page view model's
 * ShipmentTrackerPressedCommand with the shipment's tracking URL. Item and event rows are produced
 * by the CreateOrderItemView and CreateShipmentEventView factories. Styles and fonts resolve
 * through GetStaticResource, which checks the page's resources before the application's.
 */
using DalvoZo.Core.Models.Sundries;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {
        public OrderDetailsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a new Frame on each call and sets no BindingContext, so the shipment must come
        /// from the surrounding context.
        /// </summary>
        private Frame CreateShipmentView()
        {
            var container = new Frame
            {
                Style = (Style)GetStaticResource("ItemContainerFrameStyle")
            };

            var content = new StackLayout
            {
                Spacing = 10d
            };

            var shipmentLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16d,
                Style = (Style)GetStaticResource("HeaderLabelStyle")
            };
            // With an Id of 42, the label reads "Expediere #42".
            shipmentLabel.SetBinding(Label.TextProperty, nameof(ShipmentDetailsModel.Id), stringFormat: "Expediere #{0}");
            content.Children.Add(shipmentLabel);

            var trackingLabel = new Label
            {
                FontSize = 14d,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)GetStaticResource("MediumLabelStyle")
            };
            // The label's own context is the shipment, so the command is looked up on the nearest
            // ancestor whose BindingContext is an OrderDetailsPageViewModel. A plain path would
            // search the shipment instead.
            trackingLabel.SetBinding(TouchEffect.CommandProperty, new Binding(
                nameof(OrderDetailsPageViewModel.ShipmentTrackerPressedCommand),
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(OrderDetailsPageViewModel))));
            // This binding stays relative to the shipment, so each card passes its own
            // TrackingNumberUrl to the shared command.
            trackingLabel.SetBinding(TouchEffect.CommandParameterProperty, nameof(ShipmentDetailsModel.TrackingNumberUrl));
            trackingLabel.SetValue(TouchEffect.NativeAnimationProperty, true);
            // A dynamic resource lets the touch animation color follow later changes to that
            // resource.
            trackingLabel.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");

            var trackingText = new FormattedString();
            trackingText.Spans.Add(new Span
            {
                TextColor = Color.Black,
                Text = "Număr de urmărire: "
            });

            // The tracking number is shown in the bold font and PrimaryColor, after the fixed
            // black prefix span.
            var trackingNumberSpan = new Span();
            trackingNumberSpan.SetBinding(Span.TextProperty, nameof(ShipmentDetailsModel.TrackingNumber));
            trackingNumberSpan.FontFamily = (string)GetStaticResource("EuclidCircularBold");
            trackingNumberSpan.SetDynamicResource(Span.TextColorProperty, "PrimaryColor");
            trackingText.Spans.Add(trackingNumberSpan);

            trackingLabel.FormattedText = trackingText;
            content.Children.Add(trackingLabel);

            var itemsLayout = new StackLayout();
            // BindableLayout adds one child per element of Items, built by the template. A null or
            // empty Items leaves the list with no children.
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ShipmentDetailsModel.Items));
            itemsLayout.Spacing = 12d;
            BindableLayout.SetItemTemplate(itemsLayout, new DataTemplate(CreateOrderItemView));
            content.Children.Add(itemsLayout);

            var eventsHeaderLabel = new Label
            {
                Margin = new Thickness(0d, 18d, 0d, 0d),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14d,
                Style = (Style)GetStaticResource("HeaderLabelStyle"),
                Text = "Evenimente privind expedierea"
            };
            content.Children.Add(eventsHeaderLabel);

            var eventsLayout = new StackLayout();
            eventsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ShipmentDetailsModel.Events));
            eventsLayout.Spacing = 12d;
            BindableLayout.SetItemTemplate(eventsLayout, new DataTemplate(CreateShipmentEventView));
            content.Children.Add(eventsLayout);

            container.Content = content;
            return container;
        }

        /// <summary>
        /// Page-level Resources take priority over application-level ones. If neither has the key,
        /// the application dictionary indexer throws.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
