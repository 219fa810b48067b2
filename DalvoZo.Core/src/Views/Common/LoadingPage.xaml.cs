/*
 * On iOS, copies the page's top safe-area inset into the shared App.StatusBarHeight each time the
 * safe-area insets change.
 */
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;


namespace DalvoZo.Core.Views.Common
{
    /// <summary>
    /// Страница загрузки
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            InitializeComponent();

            // The handler sees every later property change on this page, including SafeAreaInsets
            // updates.
            PropertyChanged += PropertyChangedEvent;
        }

        private void PropertyChangedEvent(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Other platforms and other properties leave App.StatusBarHeight unchanged.
            if (Device.RuntimePlatform != Device.iOS || args.PropertyName != "SafeAreaInsets")
                return;

            App.StatusBarHeight = On<iOS>().SafeAreaInsets().Top;
        }
    }
}
