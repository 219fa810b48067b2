using DalvoZo.Core.ViewModels.Common;
using Rg.Plugins.Popup.Pages;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class InfoPopupPage : PopupPage
    {
        /// <summary>
        /// Takes the text to show and hands it to a new view model for the popup.
        /// </summary>
        public InfoPopupPage(string info)
        {
            // Builds the XAML-defined layout first, so the bindings exist before a binding context
            // is assigned.
            InitializeComponent();
            // Bindings declared in the page's XAML resolve against this view model.
            BindingContext = new InfoPopupPageViewModel(info);
        }
    }
}
