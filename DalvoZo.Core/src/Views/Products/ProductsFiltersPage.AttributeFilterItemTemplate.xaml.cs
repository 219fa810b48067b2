/*
 * Builds the row template for the attribute filter list: each row is a checkbox and a label bound
 * to an AttributeFilterItemModel. The checkbox's enabled state goes through a converter that
 * FindConverter looks up by key.
 */
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.ViewModels.Products;

using Xamarin.Forms;

namespace DalvoZo.Core.Views.Products;

public sealed partial class ProductsFiltersPage : BaseContentPage<ProductsFiltersPageViewModel>
{
	private DataTemplate CreateAttributeFilterItemTemplate()
	{
		return new DataTemplate(() =>
		{
			// On iOS a negative right margin of 13 pulls the label closer to the checkbox.
			var checkBox = new CheckBox
			{
				Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, -13, 0) : new Thickness(0)
			};
			checkBox.CheckedChanged += OnCheckedChangedAsync;
			checkBox.SetBinding(CheckBox.ColorProperty, nameof(AttributeFilterItemModel.Color));
			// This binding is one-way, so user toggles reach the model only through
			// OnCheckedChangedAsync.
			checkBox.SetBinding(CheckBox.IsCheckedProperty, nameof(AttributeFilterItemModel.Selected), BindingMode.OneWay);
			// If no converter is found, null is passed and FilterItemState is bound unconverted.
			checkBox.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(AttributeFilterItemModel.FilterItemState), converter: FindConverter("EnumToBoolConverter")));

			var label = new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalOptions = LayoutOptions.Center
			};
			label.SetDynamicResource(VisualElement.StyleProperty, "BaseLabelStyle");
			label.SetBinding(Label.TextProperty, nameof(AttributeFilterItemModel.Name));

			return new StackLayout
			{
				HeightRequest = 32,
				Orientation = StackOrientation.Horizontal,
				Spacing = 6,
				Children = { checkBox, label }
			};
		});
	}

	private IValueConverter? FindConverter(string key)
	{
		// Page resources win over application resources, and a non-converter value under the key
		// returns null without falling back.
		if (Resources != null && Resources.TryGetValue(key, out var value))
		{
			return value as IValueConverter;
		}
		if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
		{
			return value as IValueConverter;
		}
		return null;
	}
}
