/*
 * Builds each slider item in code as an image inside a frame. The image shows the item's
 * MobileImageUrl, and a touch runs the page view model's SlideCommand with the item as parameter.
 * A tap also calls the page's SlidePressedAsync handler. The frame's style is found by key,
 * searching parent elements, then the page, then the application resources.
 */
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.ViewModels.Home;

namespace DalvoZo.Core.Views.Home
{
	public sealed partial class HomePage : BaseContentPage<HomePageViewModel>
	{
		private sealed partial class cu
		{
			internal object LoadDataTemplate()
			{
				// AncestorType is a view model type, so SlideCommand resolves on the page's
				// HomePageViewModel rather than on the slide item that is the template's binding
				// context.
				var slideCommandSource = new RelativeSourceExtension { AncestorType = typeof(HomePageViewModel) };

				var image = new Image();
				image.SetBinding(TouchEffect.CommandProperty, new Binding("SlideCommand", source: ((IMarkupExtension<RelativeBindingSource>)slideCommandSource).ProvideValue(null)));
				// Binding "." passes the whole slide item to SlideCommand.
				image.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
				image.SetValue(TouchEffect.NativeAnimationProperty, true);
				image.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");
				image.Aspect = Aspect.AspectFill;
				image.SetDynamicResource(VisualElement.BackgroundColorProperty, "WhiteColor");
				image.SetBinding(Image.SourceProperty, "MobileImageUrl");

				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.Tapped += root.SlidePressedAsync;
				image.GestureRecognizers.Add(tapGestureRecognizer);

				var frame = new Frame
				{
					CornerRadius = 0f,
					Style = (Style)FindStaticResource("ContainerFrameStyle"),
					Content = image
				};
				return frame;
			}

			/// <summary>
			/// The first match wins, checking parentValues in array order before the page and the
			/// application. A missing key throws, so a misspelled style key fails when the template
			/// is created.
			/// </summary>
			private object FindStaticResource(string key)
			{
				if (parentValues != null)
				{
					foreach (object parent in parentValues)
					{
						if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
						{
							return value;
						}
					}
				}
				if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out object pageValue))
				{
					return pageValue;
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
				{
					return appValue;
				}
				throw new KeyNotFoundException("StaticResource not found for key " + key);
			}
		}

		private sealed partial class cv
		{
			/// <summary>
			/// These elements' resources are searched before the page's.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// This page supplies the tap handler and the second resource scope.
			/// </summary>
			internal HomePage root;

			public cv()
			{
			}
		}
	}
}
