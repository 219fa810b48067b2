/*
 * Builds a per-item template for shipment status events: a themed frame around a vertical stack of
 * two centered labels, bound to the event's name and its date.
 */
using DalvoZo.Core.Models.Orders;
using DalvoZo.Core.Models.Orders.Requests.Partial;
using DalvoZo.Core.Models.Orders.Requests.Partial.Base.Entities;
using DalvoZo.Core.Models.Sundries;
using DalvoZo.Core.Services.Alert;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
	{
		private DataTemplate CreateShipmentStatusEventTemplate()
		{
			// The factory runs once for each rendered item, so every event gets its own frame and
			// labels bound to that item.
			return new DataTemplate(() =>
			{
				var frame = new Frame();
				// Dynamic resources follow later changes to the keyed value, such as a theme
				// switch.
				frame.SetDynamicResource(Frame.BorderColorProperty, "Gray14");
				frame.SetDynamicResource(VisualElement.StyleProperty, "ContainerFrameStyle");

				var layout = new StackLayout
				{
					Padding = new Thickness(10, 20),
					Spacing = 10
				};

				var eventNameLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					FontSize = 14
				};
				// The FontSize set above wins over any font size in this style, because local
				// values take precedence over style setters.
				eventNameLabel.SetDynamicResource(VisualElement.StyleProperty, "MediumLabelStyle");
				eventNameLabel.SetBinding(Label.TextProperty, nameof(ShipmentStatusEventModel.EventName));
				layout.Children.Add(eventNameLabel);

				var dateLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					FontSize = 14
				};
				dateLabel.SetDynamicResource(VisualElement.StyleProperty, "MediumLabelStyle");
				// The "f" format shows the full date with a short time in the current culture.
				dateLabel.SetBinding(Label.TextProperty, new Binding(nameof(ShipmentStatusEventModel.Date), stringFormat: "{0:f}"));
				layout.Children.Add(dateLabel);

				frame.Content = layout;
				return frame;
			});
		}
	}
}
