/*
 * Builds in code the views for one side-menu row: a rounded outer frame that holds an option row
 * and a category row, followed by a separator. Each item's IsCategory decides which of the two
 * rows shows. In the option row, IsConnect decides between a fixed image and an icon-font label.
 * Styles and the converter come from FindTemplateResource, and taps go through TouchEffect
 * commands bound on each row frame.
 */
#pragma warning disable IDE1006 // Naming Styles

using DalvoZo.Core.Views;
using DalvoZo.Core.ViewModels.SideMenu;

using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.SideMenu
{
	public sealed partial class SideMenuPage : BaseContentPage<SideMenuPageViewModel>
	{
		/// <summary>
		/// Each call creates new views, so every item gets its own elements. All bindings are
		/// resolved against that item's binding context.
		/// </summary>
		private object LoadDataTemplate()
		{
			var connectImage = new Image
			{
				HeightRequest = 18,
				Source = "ConnectLogo.png",
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 18,
			};
			// Neither connectImage nor iconLabel sets a column, so both sit in column 0. IsConnect
			// shows the image, and the inverted converter hides the label, so only one of them is
			// visible there.
			connectImage.SetBinding(VisualElement.IsVisibleProperty, "IsConnect");

			var iconLabel = new Label
			{
				FontSize = 18,
				Style = (Style)FindTemplateResource("BaseIconLabelStyle"),
				VerticalOptions = LayoutOptions.Center
			};
			iconLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsConnect", converter: (IValueConverter)FindTemplateResource("InvertedBoolConverter")));
			iconLabel.SetBinding(Label.TextProperty, "Icon");
			iconLabel.SetDynamicResource(Label.TextColorProperty, "DarkBackgroundColor");

			var optionNameLabel = new Label
			{
				FontSize = 15,
				Style = (Style)FindTemplateResource("BaseLabelStyle"),
				TextTransform = TextTransform.Uppercase,
				VerticalOptions = LayoutOptions.Center,
			};
			// Column 0 is 50 wide for the icon, column 1 is Auto and sizes to the name, and column
			// 2 is a fixed 16 wide.
			Grid.SetColumn(optionNameLabel, 1);
			optionNameLabel.SetBinding(Label.TextProperty, "Name");

			var optionFrame = new Frame
			{
				BackgroundColor = Color.Transparent,
				Style = (Style)FindTemplateResource("ContainerFrameStyle"),
				Content = new Grid
				{
					ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = 50 }, new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = 16 } },
					ColumnSpacing = 0,
					RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = 32 } },
					RowSpacing = 0,
					Children =
					{
						connectImage,
						iconLabel,
						optionNameLabel,
					}
				}
			};
			// The option row binds only Command, while the category row binds both a command and a
			// parameter.
			optionFrame.SetBinding(TouchEffect.CommandProperty, "Command");
			TouchEffect.SetNativeAnimation(optionFrame, true);
			optionFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
			// For example, IsCategory = true hides this frame and shows categoryFrame. IsCategory
			// = false reverses that.
			optionFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCategory", converter: (IValueConverter)FindTemplateResource("InvertedBoolConverter")));

			var categoryImage = new Image
			{
				HeightRequest = 18,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 18,
			};
			// Here Icon is used as an image source, while the option row uses Icon as glyph text.
			// How Icon is read depends on IsCategory.
			categoryImage.SetBinding(Image.SourceProperty, "Icon");

			var categoryNameLabel = new Label
			{
				FontSize = 15,
				Style = (Style)FindTemplateResource("BaseLabelStyle"),
				TextTransform = TextTransform.Uppercase,
				VerticalOptions = LayoutOptions.Center,
			};
			Grid.SetColumn(categoryNameLabel, 1);
			categoryNameLabel.SetBinding(Label.TextProperty, "Name");

			var categoryFrame = new Frame
			{
				BackgroundColor = Color.Transparent,
				Style = (Style)FindTemplateResource("ContainerFrameStyle"),
				Content = new Grid
				{
					ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = 50 }, new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = 16 } },
					ColumnSpacing = 0,
					RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = 32 } },
					RowSpacing = 0,
					Children =
					{
						categoryImage,
						categoryNameLabel,
					}
				}
			};
			categoryFrame.SetBinding(TouchEffect.CommandProperty, "CategoryCommand");
			categoryFrame.SetBinding(TouchEffect.CommandParameterProperty, "CategoryCommandParameter");
			TouchEffect.SetNativeAnimation(categoryFrame, true);
			categoryFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
			categoryFrame.SetBinding(VisualElement.IsVisibleProperty, "IsCategory");

			return new StackLayout
			{
				Spacing = 4,
				Children =
				{
					new Frame
					{
						BackgroundColor = Color.Transparent,
						CornerRadius = 16,
						Margin = new Thickness(16, 0),
						Style = (Style)FindTemplateResource("ContainerFrameStyle"),
						Content = new StackLayout
						{
							Children =
							{
								optionFrame,
								categoryFrame,
							}
						}
					},
					new Frame
					{
						Style = (Style)FindTemplateResource("HorizontalSeparatorFrameStyle")
					}
				}
			};
		}

		/// <summary>
		/// Looks up the key in the page's Resources first, then in Application.Current.Resources.
		/// It returns null when neither has the key, and the callers' casts then pass that null on.
		/// </summary>
		private object FindTemplateResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;

			return null;
		}
	}
}
