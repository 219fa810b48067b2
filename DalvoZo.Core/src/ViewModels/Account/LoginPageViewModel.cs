/*
 * Adds email and password sign-in to the external-provider login flow it inherits. The login form
 * is held in AuthenticationModel, which is replaced with a fresh instance whenever the user leaves
 * for the recovery or registration page. A successful login reloads the cart and wishlist tabs,
 * pops one page and shows a toast. It also records whether the device maker's name contains
 * "Huawei".
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Account;
using DalvoZo.Core.Services.Account;
using DalvoZo.Core.ViewModels.Cart;
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Account
{
    /// <summary>
    /// Represents the login page view model
    /// </summary>
    public sealed class LoginPageViewModel : ExternalLoginRegistrationViewModel
    {
        #region Private fields
        
        /// <summary>
        /// Kept as a separate field here because the base class's copy is private.
        /// </summary>
        private readonly IAccountService accountService;
        
        private AuthenticationModel authenticationModel;

        private bool isHuaweiDevice;

        #endregion

        #region Constructors

        public LoginPageViewModel(IAccountService accountService)
            : base(accountService)
        {
            this.accountService = accountService;

            AuthenticationModel = new AuthenticationModel();

            // Case-insensitive substring match, so a Manufacturer such as "HUAWEI" also sets the
            // flag. Otherwise the flag keeps its default of false.
            if (DeviceInfo.Manufacturer.Contains("Huawei", StringComparison.InvariantCultureIgnoreCase))
            {
                IsHuaweiDevice = true;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter is private and raises PropertyChanged, so bound entry fields pick up the new
        /// instance when the form is reset.
        /// </summary>
        public AuthenticationModel AuthenticationModel
        {
            get => authenticationModel;

            private set
            {
                authenticationModel = value;
                OnPropertyChanged();
            }
        }

        public bool IsHuaweiDevice
        {
            get => isHuaweiDevice;

            set
            {
                isHuaweiDevice = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public IAsyncCommand PasswordRecoveryCommand => new AsyncCommand(PasswordRecoveryPressedAsync);

        public IAsyncCommand LoginCommand => new AsyncCommand(LoginPressedAsync);

        public IAsyncCommand RegisterCommand => new AsyncCommand(RegisterPressedAsync);

        #endregion

        #region Command functions

        /// <summary>
        /// Pushes the recovery page first, then swaps in an empty model, so the login form is blank
        /// when the user comes back.
        /// </summary>
        private async Task PasswordRecoveryPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new PasswordRecoveryPage());

            AuthenticationModel = new AuthenticationModel();
        }

        private async Task LoginPressedAsync()
        {
            IsBusy = true;

            try
            {
                // Validation errors are thrown as CustomException so they reach the same catch and
                // show their message in a long toast. The email must not be blank or whitespace,
                // while the password only has to be non-empty; for example, a password of " "
                // passes.
                if (IsInvalidEmail || string.IsNullOrWhiteSpace(AuthenticationModel.Email) || string.IsNullOrEmpty(AuthenticationModel.Password))
                {
                    throw new CustomException("Unele câmpuri sunt necompletate sau nu conțin date valide");
                }
                
                // If this throws, the cart and wishlist refresh and the navigation below are
                // skipped.
                await accountService.AuthenticateAsync(AuthenticationModel.Email, AuthenticationModel.Password);

                //initialize shopping cart and wishlist so nr of products remains updated
                var shoppingCartPage = ((ShoppingCartPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[2]).RootPage.BindingContext);
                var wishlistPage = ((WishlistPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[3]).RootPage.BindingContext);
                shoppingCartPage.IsRefreshingAfterLoggedIn = true;

                await Task.WhenAll(new[] { shoppingCartPage.InitializeAsync(), wishlistPage.InitializeAsync() });

                shoppingCartPage.IsRefreshingAfterLoggedIn = false;
                
                // Pops only the login page, returning to whatever page opened it.
                await MainPagesContainerPage.PopAsync();
                ToastNotificationService.ShortAlert("V-ați autentificat");
            }
            catch (Exception exception)
            {
                if (exception is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            { IsBusy = false; }
        }

        private async Task RegisterPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new RegistrationPage());

            AuthenticationModel = new AuthenticationModel();
        }

        #endregion
    }
}
