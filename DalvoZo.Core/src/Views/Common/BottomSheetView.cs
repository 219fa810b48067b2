/*
 * Builds an overlay made of a 40% black backdrop and a white rounded sheet pinned to the bottom.
 * The sheet is shown and hidden by sliding it vertically by its own height.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Common
{
    /// <summary>
    /// A sheet that slides up from the bottom over a dimmed page. It stays hidden until
    /// OpenSheetAsync; tapping the dimmed area closes it again.
    /// </summary>
    [ContentProperty(nameof(SheetContent))]
    public sealed class BottomSheetView : ContentView
    {
        /// <summary>
        /// The default is 300. Later changes are pushed straight into the sheet's HeightRequest;
        /// the constructor copies the default itself because this callback does not fire for the
        /// default value.
        /// </summary>
        public static readonly BindableProperty SheetHeightProperty =
            BindableProperty.Create(nameof(SheetHeight), typeof(double), typeof(BottomSheetView), 300d,
                propertyChanged: (b, _, n) => ((BottomSheetView)b).sheet.HeightRequest = (double)n);

        /// <summary>
        /// Content written inside the element in XAML arrives here through ContentProperty and
        /// becomes the sheet's child.
        /// </summary>
        public static readonly BindableProperty SheetContentProperty =
            BindableProperty.Create(nameof(SheetContent), typeof(View), typeof(BottomSheetView),
                propertyChanged: (b, _, n) => ((BottomSheetView)b).sheet.Content = (View)n);

        private readonly Frame sheet;

        public BottomSheetView()
        {
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += async (_, _) => await CloseSheetAsync();

            var background = new BoxView { Color = Color.FromRgba(0, 0, 0, 0.4) };
            background.GestureRecognizers.Add(closeTap);

            sheet = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 20,
                HasShadow = false,
                HeightRequest = SheetHeight,
                Padding = new Thickness(16),
                VerticalOptions = LayoutOptions.End
            };

            // The sheet is added after the backdrop, so it is drawn on top and receives its own
            // taps instead of the close gesture.
            Content = new Grid { Children = { background, sheet } };
            IsVisible = false;
        }

        public double SheetHeight
        {
            get => (double)GetValue(SheetHeightProperty);
            set => SetValue(SheetHeightProperty, value);
        }

        public View SheetContent
        {
            get => (View)GetValue(SheetContentProperty);
            set => SetValue(SheetContentProperty, value);
        }

        public async Task OpenSheetAsync()
        {
            // Starting one sheet height down places the sheet just below its resting position
            // before it is shown, so it slides up over 250 ms.
            sheet.TranslationY = SheetHeight;
            IsVisible = true;
            await sheet.TranslateTo(0, 0, 250, Easing.CubicOut);
        }

        public async Task CloseSheetAsync()
        {
            await sheet.TranslateTo(0, SheetHeight, 250, Easing.CubicIn);
            // The view is hidden only after the slide-down has finished, so the animation stays
            // visible.
            IsVisible = false;
        }
    }
}
