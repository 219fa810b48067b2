/*
 * Creates the page and loads its XAML-defined layout, which the attribute compiles at build time.
 */
using Xamarin.CommunityToolkit.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.ViewModels.Account;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class WarrantiesPage
    {
        public WarrantiesPage()
        {
            // This must run first, so that controls declared in XAML exist before any code uses
            // them.
            InitializeComponent();
        }
    }
}
