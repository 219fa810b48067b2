using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views
{
    /// <summary>
    /// Product tile of the JCarousels (BindingContext: ProductSimpleModel). A tap opens the product and the
    /// button adds it to the cart, through the ProductCommand/AddToCartCommand of the hosting page's view model.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductSimpleView : ContentView
    {
        public static readonly BindableProperty MHeightProperty = BindableProperty.Create(nameof(MHeight), typeof(double), typeof(ProductSimpleView), -1D);

        public static readonly BindableProperty MWidthProperty = BindableProperty.Create(nameof(MWidth), typeof(double), typeof(ProductSimpleView), -1D);

        public ProductSimpleView()
        {
            InitializeComponent();
        }

        public double MHeight
        {
            get => (double)GetValue(MHeightProperty);
            set => SetValue(MHeightProperty, value);
        }

        public double MWidth
        {
            get => (double)GetValue(MWidthProperty);
            set => SetValue(MWidthProperty, value);
        }
    }
}
