/*
 * Builds the view for one media item, showing an image or a web view depending on the bound
 * IsVideo flag, with both views bound by property name to the binding context they inherit. The
 * converter that inverts the flag is looked up by key, first in page resources and then in
 * application resources.
 */
namespace DalvoZo.Core.Views.Products {
	using global::DalvoZo.Core.Models.Media;
	using global::Xamarin.Forms;

	public sealed partial class ProductDetailsPage : global::DalvoZo.Core.Views.BaseContentPage<global::DalvoZo.Core.ViewModels.Products.ProductDetailsPageViewModel> {
		private View CreateMediaItemView() {
			var image = new Image {
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			// If neither dictionary holds the key, the converter is null and IsVisible binds to
			// IsVideo unconverted.
			image.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(MediaModel.IsVideo), converter: FindValueConverter("InvertedBoolConverter")));
			image.SetBinding(Image.SourceProperty, nameof(MediaModel.Image));

			var webView = new WebView {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			webView.SetBinding(VisualElement.IsVisibleProperty, nameof(MediaModel.IsVideo));
			webView.SetBinding(WebView.SourceProperty, nameof(MediaModel.VideoUrl));

			var layout = new StackLayout();
			layout.Children.Add(image);
			layout.Children.Add(webView);
			return layout;
		}

		/// <summary>
		/// A page entry that is not an IValueConverter returns null, with no fallback to
		/// application resources.
		/// </summary>
		private IValueConverter FindValueConverter(string key) {
			if (Resources != null && Resources.TryGetValue(key, out var value)) {
				return value as IValueConverter;
			}
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
				return value as IValueConverter;
			}
			return null;
		}
	}
}
