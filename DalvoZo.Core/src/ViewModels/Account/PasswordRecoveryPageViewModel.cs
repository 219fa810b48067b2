/*
 * Backs the password recovery form. It validates the entered email and asks IAccountService to
 * send a recovery message. It then pushes the confirmation page and removes itself from the
 * navigation stack. It can also open the registration page.
 */
using System;
using System.Threading.Tasks;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Services.Account;
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Account
{
    /// <summary>
    /// Represents the password recovery page view model
    /// </summary>
    public sealed class PasswordRecoveryPageViewModel : BaseViewModel
    {
        #region Private fields

        private readonly IAccountService accountService;

        private string email;

        #endregion

        #region Constructors

        public PasswordRecoveryPageViewModel(IAccountService accountService)
            : base(true)
        { 
            this.accountService = accountService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Raises PropertyChanged so that bindings update.
        /// </summary>
        public string Email
        {
            get => email;

            set
            {
                email = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public IAsyncCommand SendCommand => new AsyncCommand(SendPressedAsync);

        public IAsyncCommand RegisterCommand => new AsyncCommand(RegisterPressedAsync);

        #endregion

        #region Command functions

        /// <summary>
        /// Throws CustomException for invalid input so the catch shows its message in a long toast;
        /// finally always clears IsBusy.
        /// </summary>
        private async Task SendPressedAsync()
        {
            IsBusy = true;

            try
            {
                // IsInvalidEmail is a base-class flag; a blank or whitespace-only email is
                // rejected as well.
                if (IsInvalidEmail || string.IsNullOrWhiteSpace(Email))
                {
                    throw new CustomException("Unele câmpuri sunt necompletate sau nu conțin date valide");
                }

                await accountService.SendPasswordRecoveryEmailAsync(Email);

                // Pushes the confirmation page before removing this one, so the stack never
                // empties.
                await MainPagesContainerPage.PushAsync(new PasswordRecoveryEmailSentPage());

                //remove the password recovery page (from navigation stack)
                var pageCount = MainPagesContainerPage.MainNavigation.NavigationStack.Count;

                // After the push, the page at index Count - 2 is this recovery page. For example,
                // [Root, Login, Recovery, Sent] has a Count of 4, index 2 is Recovery, and the
                // result is [Root, Login, Sent].
                await MainPagesContainerPage.RemovePageAsync(MainPagesContainerPage.MainNavigation.NavigationStack[pageCount - 2]);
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

        /// <summary>
        /// Unlike a successful send, this leaves the recovery page on the stack under the
        /// registration page.
        /// </summary>
        private static async Task RegisterPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new RegistrationPage());
        }

        #endregion
    }
}
