/*
 * Constructor of the reward points page: it builds the page from its XAML, then resolves the
 * status bar height.
 */
using DalvoZo.Core.ViewModels.Account;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class RewardPointsPage : BaseContentPage<RewardPointsPageViewModel>
    {
        public RewardPointsPage()
        {
            InitializeComponent();

            // This runs after InitializeComponent, when the XAML element tree already exists.
            ResolveStatusBarHeight();
        }
    }
}
