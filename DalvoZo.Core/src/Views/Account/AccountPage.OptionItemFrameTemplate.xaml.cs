/*
 * Builds in code the visual tree for one account option row: a transparent outer frame adds
 * spacing, a styled rounded frame sits inside it, and inside that a two-column grid holds the
 * leading visual and the option name. All bindings use AccountOptionModel property names, so the
 * row expects such a model as its binding context. Tapping the grid runs the bound Command through
 * the toolkit touch effect.
 */
using DalvoZo.Core.Models.Account;
using DalvoZo.Core.ViewModels.Account;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    public sealed partial class AccountPage : BaseContentPage<AccountPageViewModel>
    {
        private sealed partial class fm
        {
            internal object LoadDataTemplate()
            {
                // Resolves a key the way a XAML StaticResource would: parentValues is walked in
                // order and the first element whose Resources holds the key wins.
                object FindStaticResource(string key)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                    // Fallback to application-wide resources when no element in the chain defines
                    // the key.
                    return Application.Current.Resources[key];
                }

                var containerFrame = new Frame
                {
                    BackgroundColor = Color.Transparent,
                    BorderColor = Color.Transparent,
                    HasShadow = false,
                    Padding = new Thickness(16.0, 3.0)
                };

                var frame = new Frame
                {
                    Style = (Style)FindStaticResource("ContainerFrameStyle"),
                    CornerRadius = 20f
                };

                var grid = new Grid
                {
                    ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30, *"),
                    ColumnSpacing = 12.0,
                    Padding = new Thickness(14.0, 0.0),
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("40"),
                    RowSpacing = 0.0
                };
                grid.SetBinding(TouchEffect.CommandProperty, nameof(AccountOptionModel.Command));
                grid.SetValue(TouchEffect.NativeAnimationProperty, true);
                // Set as a dynamic resource, so the press highlight follows later changes to
                // TransparentBlackColor.
                grid.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");

                var image = new Image
                {
                    Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("ConnectLogo.png"),
                    HeightRequest = 20.0,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20.0
                };
                // When IsConnect is true the logo shows; the icon label below binds the same flag
                // through InvertedBoolConverter, so only one is visible.
                image.SetBinding(VisualElement.IsVisibleProperty, nameof(AccountOptionModel.IsConnect));
                // No column is set, so the image lands in column 0, as does the icon label.
                grid.Children.Add(image);

                var iconLabel = new Label
                {
                    Style = (Style)FindStaticResource("BaseIconLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                iconLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(AccountOptionModel.IsConnect), converter: (IValueConverter)FindStaticResource("InvertedBoolConverter"));
                iconLabel.SetBinding(Label.TextProperty, nameof(AccountOptionModel.Icon));
                iconLabel.SetDynamicResource(Label.TextColorProperty, "DarkBackgroundColor");
                grid.Children.Add(iconLabel);

                var nameLabel = new Label
                {
                    FontSize = 15,
                    Style = (Style)FindStaticResource("BaseLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                // Column 1 is the star-sized column, so long names take the remaining width.
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, nameof(AccountOptionModel.Name));
                grid.Children.Add(nameLabel);

                frame.Content = grid;
                containerFrame.Content = frame;
                // Returns the outer frame, which holds the rounded frame, which holds the grid.
                return containerFrame;
            }
        }
    }
}
