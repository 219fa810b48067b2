/*
 * Builds the saved cards page from its compiled XAML, then adjusts its layout for the status bar
 * height.
 */
using DalvoZo.Core.ViewModels.Payment;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CardsPage : BaseContentPage<CardsPageViewModel>
    {
        public CardsPage()
        {
            InitializeComponent();

            ResolveStatusBarHeight();
        }
    }
}
