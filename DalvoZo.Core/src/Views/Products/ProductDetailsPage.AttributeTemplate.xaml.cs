/*
 * Builds, in code, the view tree for one attribute entry on the product details page: a header row
 * with the bound attribute name and two icon buttons, then a stacked list of the attribute's
 * values. Each button's touch effect gets its command from the nearest ancestor binding context of
 * type ProductDetailsPageViewModel and passes its own icon label as the command parameter. Both
 * buttons show only while the item's IsAdjustment is true. Static resources are resolved by
 * scanning parentValues in order and then the application resources. Row creation for the values
 * list is handed to a bd instance, which receives an extended parents array and root.
 */
using DalvoZo.Core.ApiClient.Domain.Product;
using DalvoZo.Core.ViewModels.Products;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private sealed partial class bc
        {
            /// <summary>
            /// Creates a fresh tree on every call. The "Name", "IsAdjustment" and "Values" bindings
            /// resolve against whatever binding context the host list assigns to the returned
            /// layout.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var attributeLayout = new StackLayout();
                var headerLayout = new StackLayout();
                var nameLabel = new Label();
                var infoFrame = new Frame();
                var infoTouchFrame = new Frame();
                var infoLabel = new Label();
                var benefitsFrame = new Frame();
                var benefitsTouchFrame = new Frame();
                var benefitsLabel = new Label();
                var valuesLayout = new StackLayout();
                var valueTemplate = new DataTemplate();

                // The name scope is rooted at attributeLayout, so the two icon labels are
                // registered per item rather than on the page. Their StyleId is filled in only
                // when it is still null.
                var nameScope = new NameScope();
                NameScope.SetNameScope(attributeLayout, nameScope);
                ((INameScope)nameScope).RegisterName("InfoLabel", infoLabel);
                if (infoLabel.StyleId == null)
                    infoLabel.StyleId = "InfoLabel";
                ((INameScope)nameScope).RegisterName("BenefitsLabel", benefitsLabel);
                if (benefitsLabel.StyleId == null)
                    benefitsLabel.StyleId = "BenefitsLabel";

                attributeLayout.Spacing = 0;
                headerLayout.Margin = new Thickness(0, 6, 0, 4);
                headerLayout.Orientation = StackOrientation.Horizontal;
                headerLayout.Spacing = 6;

                nameLabel.FontSize = 15;
                nameLabel.Margin = new Thickness(16, 0, 0, 0);
                // FindStaticResource throws KeyNotFoundException when a key is absent, which
                // aborts building this item.
                nameLabel.Style = (Style)FindStaticResource("HeaderLabelStyle");
                nameLabel.SetBinding(Label.TextProperty, "Name");
                headerLayout.Children.Add(nameLabel);

                // The background follows later changes to the "PrimaryColor" resource, while the
                // label's TextColor below is read once, when the item is built.
                infoFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");
                infoFrame.CornerRadius = 8;
                infoFrame.SetBinding(VisualElement.IsVisibleProperty, "IsAdjustment");
                infoFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");
                infoFrame.VerticalOptions = LayoutOptions.Center;

                // The item's own binding context is the attribute, not the page view model, so the
                // command is found by walking up to the first ancestor whose BindingContext is a
                // ProductDetailsPageViewModel.
                infoTouchFrame.SetBinding(TouchEffect.CommandProperty, new Binding("AttributeInfoCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductDetailsPageViewModel))));
                // The tapped icon label itself is the command parameter, not the bound attribute.
                TouchEffect.SetCommandParameter(infoTouchFrame, infoLabel);
                TouchEffect.SetNativeAnimation(infoTouchFrame, true);
                infoTouchFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");
                infoTouchFrame.BackgroundColor = Color.Transparent;
                infoTouchFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");

                infoLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "WhiteColor");
                infoLabel.FontSize = 16;
                infoLabel.Style = (Style)FindStaticResource("BaseIconLabelStyle");
                infoLabel.Text = "\uF05A";
                infoLabel.TextColor = (Color)FindStaticResource("PrimaryColor");

                infoTouchFrame.Content = infoLabel;
                infoFrame.Content = infoTouchFrame;
                headerLayout.Children.Add(infoFrame);

                benefitsFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Green");
                benefitsFrame.CornerRadius = 8;
                benefitsFrame.SetBinding(VisualElement.IsVisibleProperty, "IsAdjustment");
                benefitsFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");
                benefitsFrame.VerticalOptions = LayoutOptions.Center;

                benefitsTouchFrame.SetBinding(TouchEffect.CommandProperty, new Binding("AttributeBenefitsCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductDetailsPageViewModel))));
                TouchEffect.SetCommandParameter(benefitsTouchFrame, benefitsLabel);
                TouchEffect.SetNativeAnimation(benefitsTouchFrame, true);
                benefitsTouchFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");
                benefitsTouchFrame.BackgroundColor = Color.Transparent;
                benefitsTouchFrame.Style = (Style)FindStaticResource("ContainerFrameStyle");

                benefitsLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "WhiteColor");
                benefitsLabel.FontSize = 16;
                benefitsLabel.Style = (Style)FindStaticResource("BaseIconLabelStyle");
                benefitsLabel.Text = "\uF058";
                benefitsLabel.TextColor = (Color)FindStaticResource("Green");

                benefitsTouchFrame.Content = benefitsLabel;
                benefitsFrame.Content = benefitsTouchFrame;
                headerLayout.Children.Add(benefitsFrame);

                attributeLayout.Children.Add(headerLayout);

                // BindableLayout creates one child from valueTemplate for each element of the
                // bound "Values" collection.
                valuesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Values");
                valuesLayout.Spacing = 0;

                // The new parents come first and the existing chain is shifted behind them. For
                // example, with two parentValues the array has 5 slots: 0 is the template, 1 is
                // valuesLayout, 2 is attributeLayout, and 3 and 4 hold the old entries.
                var templateParents = new object[parentValues.Length + 3];
                Array.Copy(parentValues, 0, templateParents, 3, parentValues.Length);
                templateParents[0] = valueTemplate;
                templateParents[1] = valuesLayout;
                templateParents[2] = attributeLayout;

                var valueTemplateLoader = new bd();
                valueTemplateLoader.parentValues = templateParents;
                valueTemplateLoader.root = root;
                ((IDataTemplate)valueTemplate).LoadTemplate = valueTemplateLoader.LoadDataTemplate;
                BindableLayout.SetItemTemplate(valuesLayout, valueTemplate);

                attributeLayout.Children.Add(valuesLayout);
                return attributeLayout;
            }

            /// <summary>
            /// Scans parentValues front to back, so an earlier entry's resource wins over a later
            /// one. Entries that are not VisualElements, such as a DataTemplate, are skipped, as
            /// are elements with null Resources.
            /// </summary>
            private object FindStaticResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }

                // Application-wide resources are checked only after every parent misses.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
