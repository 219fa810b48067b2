/*
 * Login page that loads its compiled XAML, then on each appearance initializes its bound view
 * model if needed and sets a light-content status bar style.
 */
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Account;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class LoginPage : BaseContentPage<LoginPageViewModel>
    {
        public LoginPage()
        {
            this.InitializeComponent();

            ResolveStatusBarHeight();
        }

        protected override async void OnAppearing()
        {
            // Initialize the ViewModel.
            if (this.BindingContext is BaseViewModel viewModel)
            {
                // Initializes on first appearance, or on every appearance when the view model
                // permits repeated initialization.
                if ((!viewModel.IsInitialized) || viewModel.MultipleInitializations)
                {
                    // The status bar is styled only after this await finishes.
                    await viewModel.InitializeAsync();
                }
            }

            // Set the status bar style.
            DependencyService
                .Get<Services.DependencyServices.IStatusBarService>(DependencyFetchTarget.GlobalInstance)
                .SetStatusBarTheme(StatusBarStyle.LightContent);
        }
    }
}
