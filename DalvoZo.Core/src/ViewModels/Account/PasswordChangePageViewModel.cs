/*
 * Backs the change-password form. It checks that all three fields are filled and that the new
 * password matches its confirmation. Then it maps the form onto the API DTO and sends it through
 * IAccountService. The form is cleared only after a successful change.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Services.Account;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Account
{
    /// <summary>
    /// Represents the password change page view model
    /// </summary>
    public sealed class PasswordChangePageViewModel : BaseViewModel
    {
        #region Private fields

        private readonly IAccountService accountService;
        
        private ChangePasswordModel changePasswordModel;

        #endregion

        #region Constructors

        public PasswordChangePageViewModel(IAccountService accountService)
            : base(true)
        {
            this.accountService = accountService;

            ChangePasswordModel = new ChangePasswordModel();
        }

        #endregion

        #region Properties

        public ChangePasswordModel ChangePasswordModel
        {
            get => changePasswordModel;

            private set
            {
                changePasswordModel = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public IAsyncCommand ChangePasswordCommand => new AsyncCommand(ChangePasswordPressedAsync);

        #endregion

        #region Command functions

        /// <summary>
        /// Runs all checks inside the try, so a validation failure shows its message as a long
        /// toast, and finally clears IsBusy.
        /// </summary>
        private async Task ChangePasswordPressedAsync()
        {
            IsBusy = true;

            try
            {
                // IsNullOrEmpty lets whitespace-only passwords through these checks.
                if (string.IsNullOrEmpty(ChangePasswordModel.CurrentPassword) ||
                    string.IsNullOrEmpty(ChangePasswordModel.NewPassword) ||
                    string.IsNullOrEmpty(ChangePasswordModel.ConfirmNewPassword))
                {
                    throw new CustomException("Unele câmpuri sunt necompletate");
                }

                // String != is an ordinal, case-sensitive comparison; for example, "Abc1" and
                // "abc1" count as different.
                if (ChangePasswordModel.NewPassword != ChangePasswordModel.ConfirmNewPassword)
                {
                    throw new CustomException("Parola nouă și confirmarea parolei noi nu coincid");
                }

                // App.Mapper converts the form model into ChangePasswordModelDto before the
                // service call.
                await accountService.ChangePasswordAsync(App.Mapper.Map<ApiClient.Dtos.Customer.ChangePasswordModelDto>(ChangePasswordModel));

                // A new model clears the bound fields; after a failure the old model is kept, so
                // the user's input stays.
                ChangePasswordModel = new ChangePasswordModel();

                ToastNotificationService.ShortAlert("Parola a fost schimbată cu succes");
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
