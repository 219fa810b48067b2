/*
 * A Xamarin.Forms page for the password-recovery view model whose constructor loads its compiled
 * XAML layout, then resolves the status bar height.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class PasswordRecoveryPage : BaseContentPage<ViewModels.Account.PasswordRecoveryPageViewModel>
    {
        public PasswordRecoveryPage()
        {
            // Builds the page's elements from XAML compiled at build time, as the XamlCompilation
            // attribute requests.
            InitializeComponent();

            ResolveStatusBarHeight();
        }
    }
}
