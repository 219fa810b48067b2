using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using DalvoZo.Core.ViewModels.Cart;

namespace DalvoZo.Core.Views.Cart
{
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        private sealed partial class ff
        {
            internal object LoadDataTemplate()
            {
                object FindResource(string key)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }

                    return Application.Current.Resources[key];
                }

                var container = new StackLayout
                {
                    Spacing = 0
                };

                var header = new StackLayout
                {
                    HeightRequest = 32,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 6
                };

                var nameLabel = new Label
                {
                    FontSize = 15,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(16, 6, 0, 6)
                };
                nameLabel.Style = (Style)FindResource("HeaderLabelStyle");
                nameLabel.SetBinding(Label.TextProperty, "Name");
                header.Children.Add(nameLabel);

                var iconFrame = new Frame();
                iconFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "DarkBackgroundColor");
                iconFrame.CornerRadius = 8f;
                iconFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDonateForMelrador");
                iconFrame.Style = (Style)FindResource("ContainerFrameStyle");
                iconFrame.VerticalOptions = LayoutOptions.Center;

                var iconButton = new Frame();
                iconButton.SetBinding(TouchEffect.CommandProperty, new Binding(
                    "DonateForMelradorInfoCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShoppingCartPageViewModel))));
                iconButton.SetValue(TouchEffect.NativeAnimationProperty, true);
                iconButton.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");
                iconButton.BackgroundColor = Color.Transparent;
                iconButton.Style = (Style)FindResource("ContainerFrameStyle");

                var iconLabel = new Label();
                iconLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "WhiteColor");
                iconLabel.FontSize = 16;
                iconLabel.Style = (Style)FindResource("BaseIconLabelStyle");
                iconLabel.Text = "\uf05a";
                iconLabel.TextColor = (Color)FindResource("DarkBackgroundColor");

                iconButton.Content = iconLabel;
                iconFrame.Content = iconButton;
                header.Children.Add(iconFrame);
                container.Children.Add(header);

                var valuesCollection = new CollectionView();
                valuesCollection.SetBinding(VisualElement.HeightRequestProperty, "ValuesCollectionHeight");
                valuesCollection.SetBinding(ItemsView.ItemsSourceProperty, "Values");
                valuesCollection.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    ItemSpacing = 6
                };

                var valueTemplate = new DataTemplate();
                var templateParents = new object[parentValues.Length + 3];
                templateParents[0] = valueTemplate;
                templateParents[1] = valuesCollection;
                templateParents[2] = container;
                Array.Copy(parentValues, 0, templateParents, 3, parentValues.Length);

                var templateLoader = new fg
                {
                    parentValues = templateParents,
                    root = root
                };
                ((IDataTemplate)valueTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
                valuesCollection.ItemTemplate = valueTemplate;
                container.Children.Add(valuesCollection);

                return container;
            }
        }
    }
}
