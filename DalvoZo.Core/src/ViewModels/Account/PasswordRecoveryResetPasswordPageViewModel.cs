/*
 * Backs the screen where a new password is set through a recovery token. The caller must fill in
 * ResetPasswordToken, Email and CustomerGuid before the command runs. The handler validates the
 * two password fields, maps the form onto ResetPasswordDto, sends everything through
 * IAccountService and then pops the page.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Services.Account;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Account
{
    /// <summary>
    /// Represents the password recovery reset password page view model
    /// </summary>
    public sealed class PasswordRecoveryResetPasswordPageViewModel : BaseViewModel
    {
        #region Private fields

        private readonly IAccountService accountService;

        private ResetPasswordModel resetPasswordModel;
        
        #endregion

        #region Constructors

        public PasswordRecoveryResetPasswordPageViewModel(IAccountService accountService)
            : base(true)
        {
            this.accountService = accountService;

            ResetPasswordModel = new ResetPasswordModel();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Plain auto-properties with no change notification. They are passed straight to the
        /// service, and nothing in this class sets them.
        /// </summary>
        public string ResetPasswordToken { get; set; }

        public string Email { get; set; }

        public Guid CustomerGuid { get; set; }

        public ResetPasswordModel ResetPasswordModel
        {
            get => resetPasswordModel;

            set
            {
                resetPasswordModel = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public IAsyncCommand ResetPasswordCommand => new AsyncCommand(ResetPasswordPressedAsync);

        #endregion

        #region Command functions

        /// <summary>
        /// Validation failures and CustomExceptions from the service show their message as a long
        /// toast, other errors show the generic toast, and IsBusy is always cleared.
        /// </summary>
        private async Task ResetPasswordPressedAsync()
        {
            IsBusy = true;

            try
            {
                // Only emptiness is checked, so whitespace-only passwords pass.
                if (string.IsNullOrEmpty(ResetPasswordModel.NewPassword) ||
                    string.IsNullOrEmpty(ResetPasswordModel.ConfirmNewPassword))
                {
                    throw new CustomException("Unele câmpuri sunt necompletate sau nu conțin date valide");
                }

                // The comparison is ordinal and case-sensitive; for example, "Pass1" and "pass1"
                // are rejected as a mismatch.
                if (ResetPasswordModel.NewPassword != ResetPasswordModel.ConfirmNewPassword)
                {
                    throw new CustomException("Parola nouă și confirmarea parolei noi nu coincid");
                }

                // If this call throws, the success toast and the pop are skipped and the user
                // stays on the form with their input intact.
                await accountService.ResetPasswordAsync(
                    ResetPasswordToken, Email, CustomerGuid,
                    App.Mapper.Map<ApiClient.Dtos.Customer.ResetPasswordDto>(ResetPasswordModel));

                // The toast is shown before the pop, so it appears while the page is closing.
                ToastNotificationService.ShortAlert("Parola a fost resetată cu succes");
                await MainPagesContainerPage.PopAsync();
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
            finally { IsBusy = false; }
        }

        #endregion
    }
}
