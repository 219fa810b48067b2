/*
 * Builds one tappable letter cell for a letter index on the brands page. The cell is a transparent
 * frame holding a grid with two stacked frames that show the same letter, one in the primary
 * colour and one in white, and their opacities are picked once from IsOnScreen by converters. A
 * tap runs LetterCommand from the nearest ancestor BrandsPageViewModel, passing a parameter that a
 * multi-value converter makes from the letter and the named ScrollView. Resources and names are
 * looked up through parentValues, and resources fall back to the application dictionary.
 */
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DalvoZo.Core.Views.SideMenu {
    public sealed partial class BrandsPage : BaseContentPage<BrandsPageViewModel> {
        private sealed partial class ak {
            internal object LoadDataTemplate() {
                var letterFrame = new Frame {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 24d
                };
                letterFrame.Style = (Style)FindResource("ContainerFrameStyle");

                var letterGrid = new Grid();
                // The cell's own binding context is the letter item, so the command is bound to
                // the BrandsPageViewModel found up the visual tree instead.
                letterGrid.SetBinding(TouchEffect.CommandProperty,
                    new Binding("LetterCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BrandsPageViewModel))));
                letterGrid.SetValue(TouchEffect.NativeAnimationProperty, true);
                // This binding is not OneTime, so the tap-animation colour keeps following
                // IsOnScreen after the cell is created.
                letterGrid.SetBinding(TouchEffect.NativeAnimationColorProperty,
                    new Binding("IsOnScreen", converter: (IValueConverter)FindResource("IsOnScreenToNativeAnimationColorConverter")));

                var commandParameterBinding = new MultiBinding {
                    Converter = (IMultiValueConverter)FindResource("LetterScrollViewModelConverter")
                };
                commandParameterBinding.Bindings.Add(new Binding("Letter"));
                // Binding to "." with the ScrollView as source passes the ScrollView object itself
                // into the converter, alongside the Letter value.
                commandParameterBinding.Bindings.Add(new Binding(".", source: FindByName("ScrollView")));
                letterGrid.SetBinding(TouchEffect.CommandParameterProperty, commandParameterBinding);

                var notOnScreenFrame = new Frame {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 24d
                };
                // OneTime means the opacity is worked out only when the binding context is first
                // applied, so later IsOnScreen changes do not swap which frame shows.
                notOnScreenFrame.SetBinding(VisualElement.OpacityProperty,
                    new Binding("IsOnScreen", BindingMode.OneTime, (IValueConverter)FindResource("IsOnScreenToIsNotOnScreenFrameOpacityConverter")));
                notOnScreenFrame.Style = (Style)FindResource("ContainerFrameStyle");

                var notOnScreenLabel = new Label {
                    FontSize = 14d,
                    HorizontalOptions = LayoutOptions.Center
                };
                notOnScreenLabel.Style = (Style)FindResource("TitleLabelStyle");
                notOnScreenLabel.SetBinding(Label.TextProperty, "Letter");
                notOnScreenLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                notOnScreenLabel.VerticalOptions = LayoutOptions.Center;
                notOnScreenFrame.Content = notOnScreenLabel;
                // Neither frame is given a row or column, so both fill the same grid cell and
                // onScreenFrame, added later, is drawn on top of this one.
                letterGrid.Children.Add(notOnScreenFrame);

                var onScreenFrame = new Frame {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 24d
                };
                onScreenFrame.SetBinding(VisualElement.OpacityProperty,
                    new Binding("IsOnScreen", BindingMode.OneTime, (IValueConverter)FindResource("IsOnScreenToIsOnScreenFrameOpacityConverter")));
                onScreenFrame.Style = (Style)FindResource("ContainerFrameStyle");

                var onScreenLabel = new Label {
                    FontSize = 14d,
                    HorizontalOptions = LayoutOptions.Center
                };
                onScreenLabel.Style = (Style)FindResource("TitleLabelStyle");
                onScreenLabel.SetBinding(Label.TextProperty, "Letter");
                onScreenLabel.SetDynamicResource(Label.TextColorProperty, "WhiteColor");
                onScreenLabel.VerticalOptions = LayoutOptions.Center;
                onScreenFrame.Content = onScreenLabel;
                letterGrid.Children.Add(onScreenFrame);

                letterFrame.Content = letterGrid;
                return letterFrame;
            }

            /// <summary>
            /// The first entry in parentValues that holds the key wins, so their order decides
            /// precedence. IsResourcesCreated is checked before Resources is read. If no entry has
            /// the key, the application dictionary's indexer is used, which throws when the key is
            /// absent there too.
            /// </summary>
            private object FindResource(string key) {
                foreach (var parent in parentValues) {
                    if (parent is IResourcesProvider provider && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out var value)) {
                        return value;
                    }
                }
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Returns the first non-null match from the name scopes of the parentValues entries,
            /// in order, or null when none of them defines the name.
            /// </summary>
            private object FindByName(string name) {
                foreach (var parent in parentValues) {
                    if (parent is BindableObject bindable) {
                        var element = NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (element != null) {
                            return element;
                        }
                    }
                }
                return null;
            }
        }
    }
}
