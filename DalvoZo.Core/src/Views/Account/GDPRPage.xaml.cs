/*
 * Builds the page's XAML-defined content when the page is constructed.
 */
namespace DalvoZo.Core.Views.Account
{
    using ViewModels.Account;

    public sealed partial class GdprPage
    {
        public GdprPage()
        {
            this.InitializeComponent();
            // Runs only after InitializeComponent has loaded the page's XAML.
            ResolveStatusBarHeight();
        }
    }
}
