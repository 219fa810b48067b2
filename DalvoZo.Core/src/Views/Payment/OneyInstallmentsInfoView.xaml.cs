/*
 * Code-behind for a sealed Xamarin.Forms content view whose layout comes entirely from its
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OneyInstallmentsInfoView : ContentView
    {
        public OneyInstallmentsInfoView()
        {
            // Builds the elements declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
