/*
 * Builds in code the row template for a product comparison's specification values. Each row is a
 * StackLayout with two framed labels bound to the item's Value, and IsOddRow decides which frame
 * shows. Styles and the converter are looked up in the page's resources, then the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Products;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CompareProductsPage : BaseContentPage<CompareProductsPageViewModel>
    {
        public CompareProductsPage(CompareProductsPageViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }

        internal DataTemplate CreateSpecificationTemplate()
        {
            // The factory runs once for each templated item, so each row gets its own frames and
            // labels.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();

                var oddRowFrame = new Frame();
                // A dynamic resource keeps the background in step if Gray14 is replaced later.
                oddRowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray14");
                oddRowFrame.CornerRadius = 6f;
                oddRowFrame.SetBinding(VisualElement.IsVisibleProperty, nameof(CompareProductSpecificationModel.IsOddRow));
                oddRowFrame.Margin = new Thickness(6d, 0d);
                oddRowFrame.Padding = new Thickness(10d, 6d);
                // Values set directly on the frame take precedence over the style's setters.
                oddRowFrame.Style = FindResource("ContainerFrameStyle") as Style;
                oddRowFrame.Content = CreateValueLabel();
                layout.Children.Add(oddRowFrame);

                var evenRowFrame = new Frame();
                evenRowFrame.CornerRadius = 6f;
                // The converter inverts IsOddRow, so this frame shows on even rows. If the key
                // isn't found, the converter is null and the raw value is bound.
                evenRowFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    nameof(CompareProductSpecificationModel.IsOddRow),
                    converter: FindResource("InvertedBoolConverter") as IValueConverter));
                evenRowFrame.Margin = new Thickness(6d, 0d);
                evenRowFrame.Padding = new Thickness(10d, 6d);
                evenRowFrame.Style = FindResource("ContainerFrameStyle") as Style;
                evenRowFrame.Content = CreateValueLabel();
                layout.Children.Add(evenRowFrame);

                return layout;
            });
        }

        /// <summary>
        /// Each frame needs its own label, since one view can't have two parents.
        /// </summary>
        private Label CreateValueLabel()
        {
            var label = new Label();
            label.FontSize = 12;
            label.Style = FindResource("BaseLabelStyle") as Style;
            label.SetBinding(Label.TextProperty, nameof(CompareProductSpecificationModel.Value));
            label.VerticalTextAlignment = TextAlignment.Center;
            return label;
        }

        /// <summary>
        /// Page resources win over application resources for the same key. Null comes back if
        /// neither holds it.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
