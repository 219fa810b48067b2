/*
 * Gives the service form page a parameterless constructor that builds its compiled XAML layout.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ServiceFormPage : BaseContentPage<ViewModels.SideMenu.ServiceFormPageViewModel>
    {
        public ServiceFormPage()
        {
            // Creates the XAML-declared elements, so fields named in the markup stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
