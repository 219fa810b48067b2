/*
 * Provides the main tabbed page, whose content is declared in XAML that the XamlCompilation
 * attribute compiles ahead of time.
 */
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Cart;
using DalvoZo.Core.Views.Home;
using DalvoZo.Core.Views.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class MainTabbedPage : DalvoZo.Core.Controls.CustomTabbedPage
    {
        public MainTabbedPage()
        {
            // Builds the page from that compiled XAML, so elements named in the markup stay null
            // until this call returns.
            InitializeComponent();
        }
    }
}
