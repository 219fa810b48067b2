/*
 * Code-behind for a Xamarin.Forms page built on BaseContentPage with CustomerInfoPageViewModel;
 * its constructor only loads the compiled XAML layout.
 */
using Xamarin.Forms;//Forms
using Xamarin.Forms.Xaml;
using DalvoZo.Core.Controls; //To use Custom controls
using DalvoZo.Core.ViewModels.Account;
using DalvoZo.Core.Services;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CustomerInfoPage : BaseContentPage<CustomerInfoPageViewModel>
    {

        public CustomerInfoPage()
        {
            // Builds the controls declared in the paired XAML, so named elements stay null until
            // this call returns.
            InitializeComponent();
        }
    }
}
