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
        public static readonly BindableProperty ImageHeightProperty = BindableProperty.Create(nameof(ImageHeight), typeof(double), typeof(ProductSimpleView), -1D);

        public static readonly BindableProperty TileWidthProperty = BindableProperty.Create(nameof(TileWidth), typeof(double), typeof(ProductSimpleView), -1D);

        public ProductSimpleView()
        {
            InitializeComponent();
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public double TileWidth
        {
            get => (double)GetValue(TileWidthProperty);
            set => SetValue(TileWidthProperty, value);
        }
    }
}
