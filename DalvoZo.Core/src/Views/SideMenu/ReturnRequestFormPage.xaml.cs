/*
 * XAML-compiled page bound through its generic base to ReturnRequestFormPageViewModel; the
 * constructor loads the markup, then calls an inherited status-bar helper.
 */
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ReturnRequestFormPage : BaseContentPage<ReturnRequestFormPageViewModel>
    {
        public ReturnRequestFormPage()
        {
            InitializeComponent();

            // Called after InitializeComponent, so the XAML-defined elements already exist when it
            // runs.
            ResolveStatusBarHeight();
        }
    }
}
