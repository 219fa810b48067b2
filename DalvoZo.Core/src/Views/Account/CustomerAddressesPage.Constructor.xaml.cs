/*
 * Builds the customer addresses page, typed through its base to CustomerAddressesPageViewModel,
 * from its compiled XAML markup.
 */
using DalvoZo.Core.ViewModels.Account;
using Rg.Plugins.Popup.Services;
using DalvoZo.Core.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CustomerAddressesPage : BaseContentPage<CustomerAddressesPageViewModel>
    {
        public CustomerAddressesPage()
        {
            // Creates the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
