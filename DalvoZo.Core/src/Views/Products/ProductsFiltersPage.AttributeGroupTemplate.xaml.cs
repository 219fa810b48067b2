/*
 * Builds, per attribute group, a header that shows the group name and its expand state, above an
 * expander listing the group's filter items. Tapping the header runs the page view model's toggle
 * command, with this group's expander as the parameter. Each filter item is built by a nested
 * loader that receives a longer parent chain, so resource lookups search the innermost elements
 * first. FindResource walks that chain and falls back to application resources.
 */
using System;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace DalvoZo.Core.Views.Products
{
    public sealed partial class ProductsFiltersPage : BaseContentPage<ProductsFiltersPageViewModel>
    {
        private sealed partial class bu
        {
            /// <summary>
            /// Each call builds a new, independent tree for one group item. All elements are
            /// created first and then configured, so the expander can be referenced by the header
            /// before it is added to the container.
            /// </summary>
            internal object LoadDataTemplate()
            {
                StackLayout container = new StackLayout();
                Frame headerFrame = new Frame();
                Frame headerTouchFrame = new Frame();
                StackLayout headerLayout = new StackLayout();
                Label nameLabel = new Label();
                Label expandStateLabel = new Label();
                Expander attributeItemsExpander = new Expander();
                StackLayout filterItemsLayout = new StackLayout();
                DataTemplate filterItemTemplate = new DataTemplate();

                // The scope sits on the container, so the expander's name resolves only within
                // this item's tree. StyleId is set only if it is still null.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(container, nameScope);
                ((INameScope)nameScope).RegisterName("AttributeItemsExpander", attributeItemsExpander);
                if (attributeItemsExpander.StyleId == null)
                {
                    attributeItemsExpander.StyleId = "AttributeItemsExpander";
                }
                container.Spacing = 6d;

                headerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray14");
                headerFrame.CornerRadius = 16f;
                headerFrame.Style = (Style)FindResource("ContainerFrameStyle");

                // The item's own binding context is the group, so the command is taken from the
                // nearest ancestor whose BindingContext is a ProductsFiltersPageViewModel.
                headerTouchFrame.SetBinding(
                    Xamarin.CommunityToolkit.Effects.TouchEffect.CommandProperty,
                    new Binding(
                        "ToggleExpanderVisibilityCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductsFiltersPageViewModel))));
                // Passing this item's expander tells the shared command which group to toggle.
                headerTouchFrame.SetValue(Xamarin.CommunityToolkit.Effects.TouchEffect.CommandParameterProperty, attributeItemsExpander);
                headerTouchFrame.SetValue(Xamarin.CommunityToolkit.Effects.TouchEffect.NativeAnimationProperty, true);
                headerTouchFrame.SetDynamicResource(Xamarin.CommunityToolkit.Effects.TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");
                headerTouchFrame.BackgroundColor = Color.Transparent;
                headerTouchFrame.Padding = new Thickness(16d, 6d);
                headerTouchFrame.Style = (Style)FindResource("ContainerFrameStyle");

                headerLayout.Orientation = StackOrientation.Horizontal;
                headerLayout.Spacing = 6d;

                nameLabel.CharacterSpacing = 0.5;
                nameLabel.FontSize = 15d;
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "SemiBoldLabelStyle");
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.TextTransform = TextTransform.Uppercase;
                headerLayout.Children.Add(nameLabel);

                expandStateLabel.FontSize = 14d;
                expandStateLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                expandStateLabel.SetDynamicResource(VisualElement.StyleProperty, "BaseIconLabelStyle");
                // This binding's source is the expander, not the binding context, so the label
                // follows IsExpanded through the converter whenever the group is toggled.
                expandStateLabel.SetBinding(
                    Label.TextProperty,
                    new Binding(
                        "IsExpanded",
                        converter: (IValueConverter)FindResource("IsExpandedToTextConverter"),
                        source: attributeItemsExpander));
                expandStateLabel.SetDynamicResource(Label.TextColorProperty, "Gray10");
                expandStateLabel.VerticalTextAlignment = TextAlignment.Center;
                headerLayout.Children.Add(expandStateLabel);

                headerTouchFrame.Content = headerLayout;
                headerFrame.Content = headerTouchFrame;
                container.Children.Add(headerFrame);

                // Groups start expanded, so the state label first shows the converter's expanded
                // text.
                attributeItemsExpander.IsExpanded = true;

                // FilterItems is read from the group item, and each entry is rendered with
                // filterItemTemplate.
                filterItemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("FilterItems"));
                filterItemsLayout.Padding = new Thickness(0d, 0d, 0d, 10d);
                filterItemsLayout.Spacing = 6d;

                bv filterItemTemplateLoader = new bv();
                // The four new elements go in front and the existing chain is shifted by four. For
                // example, a chain of 3 becomes an array of 7, with the old entries at indexes 4
                // to 6.
                object[] itemParentValues = new object[parentValues.Length + 4];
                Array.Copy(parentValues, 0, itemParentValues, 4, parentValues.Length);
                itemParentValues[0] = filterItemTemplate;
                itemParentValues[1] = filterItemsLayout;
                itemParentValues[2] = attributeItemsExpander;
                itemParentValues[3] = container;
                filterItemTemplateLoader.parentValues = itemParentValues;
                filterItemTemplateLoader.root = root;
                ((IDataTemplate)filterItemTemplate).LoadTemplate = new Func<object>(filterItemTemplateLoader.LoadDataTemplate);
                BindableLayout.SetItemTemplate(filterItemsLayout, filterItemTemplate);

                attributeItemsExpander.Content = filterItemsLayout;
                container.Children.Add(attributeItemsExpander);
                return container;
            }

            /// <summary>
            /// Parents are searched in chain order, and the first one holding the key wins. Parents
            /// that are not resource providers, or whose resources were never created, are skipped.
            /// If no parent has the key, only the application's resources are tried.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is IResourcesProvider provider
                        && provider.IsResourcesCreated
                        && provider.Resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }

                return Application.Current.Resources[key];
            }
        }
    }
}
