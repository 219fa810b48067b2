/*
 * Code-behind for a compiled-XAML page typed with ContactPageViewModel through its generic base
 * page.
 */
using DalvoZo.Core.Controls;
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ContactPage : BaseContentPage<ContactPageViewModel>
    {
        public ContactPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call
            // returns.
            InitializeComponent();
        }
    }
}
