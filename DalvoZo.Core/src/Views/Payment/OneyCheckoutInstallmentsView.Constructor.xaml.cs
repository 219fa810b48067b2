/*
 * Creates the installments view and builds its layout from the XAML it is paired with.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneyCheckoutInstallmentsView : ContentView
    {
        public OneyCheckoutInstallmentsView()
        {
            // Named XAML elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
