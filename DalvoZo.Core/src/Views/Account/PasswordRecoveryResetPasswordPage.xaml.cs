/*
 * Shows the password-reset step of account recovery. The constructor writes the reset token, email
 * and customer Guid into the view model found in BindingContext before the XAML is built. Each
 * time the page appears, it initializes that view model when needed, then sets a light status bar
 * style and hides the main container's navigation bar.
 */
using System;

using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Account;
using DalvoZo.Core.Views.Common;

using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class PasswordRecoveryResetPasswordPage : BaseContentPage<PasswordRecoveryResetPasswordPageViewModel>
    {
        public PasswordRecoveryResetPasswordPage(
            String resetPasswordToken,
            String email,
            Guid customerGuid)
        {
            PasswordRecoveryResetPasswordPageViewModel viewModel = BindingContext as PasswordRecoveryResetPasswordPageViewModel;

            viewModel.ResetPasswordToken = resetPasswordToken;
            viewModel.Email = email;
            viewModel.CustomerGuid = customerGuid;

            // The values are set first, so any bindings created here read the token, email and
            // Guid already in place.
            InitializeComponent();
            ResolveStatusBarHeight();
        }

        #region Overrides

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (this.BindingContext is BaseViewModel viewModel)
            {
                // The view model is initialized on first appearance, or again on every appearance
                // when MultipleInitializations is true.
                if (!viewModel.IsInitialized || viewModel.MultipleInitializations)
                {
                    await viewModel.InitializeAsync();
                }
            }

            DependencyService.Get<IStatusBarService>().SetStatusBarTheme(StatusBarStyle.LightContent);

            MainPagesContainerPage.SetNavigationBarVisibility(false);
        }

        #endregion
    }
}
