/*
 * Builds, in code, the view for one specification filter group: a tappable header showing the
 * group name and an expand-state label, followed by an expander that lists the group's filter
 * items. Most bindings resolve against the group model inherited as binding context. The header's
 * tap command is looked up on the page view model instead. Resources come from a helper that
 * checks page resources before application resources.
 */
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductsFiltersPage : BaseContentPage<ProductsFiltersPageViewModel>
    {
        private StackLayout CreateSpecificationGroupView()
        {
            // Starts expanded, so the items show at first. The expand-state label binds directly
            // to this instance rather than to the binding context.
            var specificationItemsExpander = new Expander
            {
                StyleId = "SpecificationItemsExpander",
                IsExpanded = true
            };

            var groupNameLabel = new Label
            {
                CharacterSpacing = 0.5,
                FontSize = 15,
                TextTransform = TextTransform.Uppercase
            };
            groupNameLabel.SetDynamicResource(VisualElement.StyleProperty, "SemiBoldLabelStyle");
            // The path is relative to the inherited binding context, so it resolves only when that
            // context exposes Name.
            groupNameLabel.SetBinding(Label.TextProperty, nameof(SpecificationFilterGroupModel.Name));

            var expandStateLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            expandStateLabel.SetDynamicResource(VisualElement.StyleProperty, "BaseIconLabelStyle");
            // The label text follows IsExpanded through the converter. If the converter key is
            // missing, GetStaticResource returns null and the raw value is bound without
            // conversion.
            expandStateLabel.SetBinding(Label.TextProperty, new Binding(
                nameof(Expander.IsExpanded),
                converter: (IValueConverter)GetStaticResource("IsExpandedToTextConverter"),
                source: specificationItemsExpander));
            expandStateLabel.SetDynamicResource(Label.TextColorProperty, "Gray10");

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 6
            };
            headerLayout.Children.Add(groupNameLabel);
            headerLayout.Children.Add(expandStateLabel);

            var headerFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(16, 6),
                Style = (Style)GetStaticResource("ContainerFrameStyle"),
                Content = headerLayout
            };
            // The frame's own context is the group model, so the command is found on the nearest
            // ancestor whose BindingContext is a ProductsFiltersPageViewModel.
            headerFrame.SetBinding(TouchEffect.CommandProperty, new Binding(
                "ToggleExpanderVisibilityCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductsFiltersPageViewModel))));
            // Passing the expander itself lets one shared command toggle exactly this group.
            headerFrame.SetValue(TouchEffect.CommandParameterProperty, specificationItemsExpander);
            headerFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
            headerFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");

            var groupFrame = new Frame
            {
                CornerRadius = 16,
                Style = (Style)GetStaticResource("ContainerFrameStyle"),
                Content = headerFrame
            };
            groupFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray14");

            var itemsLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 10),
                Spacing = 6
            };
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(SpecificationFilterGroupModel.FilterItems));
            // Each element of FilterItems gets its own row built by CreateSpecificationItemView.
            BindableLayout.SetItemTemplate(itemsLayout, new DataTemplate(CreateSpecificationItemView));

            specificationItemsExpander.Content = itemsLayout;

            var groupLayout = new StackLayout { Spacing = 6 };
            groupLayout.Children.Add(groupFrame);
            groupLayout.Children.Add(specificationItemsExpander);
            return groupLayout;
        }

        /// <summary>
        /// Page resources take precedence over application resources, and null comes back when
        /// neither holds the key. Callers cast the result, so a value of the wrong type throws at
        /// the cast.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
