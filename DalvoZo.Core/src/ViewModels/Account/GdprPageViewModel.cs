/*
 * Backs the GDPR page with two account actions, downloading the customer's stored data and
 * requesting deletion of the account. Both go through IAccountService while IsBusy is set, and
 * they report failures differently.
 */
using System;
using System.Threading.Tasks;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Services.Account;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Account
{
    /// <summary>
    /// Represents the GDPR page view model
    /// </summary>
    public sealed class GdprPageViewModel : BaseViewModel
    {
        #region Private fields

        private readonly IAccountService accountService;

        #endregion

        #region Constructors

        public GdprPageViewModel(IAccountService accountService)
            : base(true)
        {
            this.accountService = accountService;
        }

        #endregion

        #region Commands

        public IAsyncCommand DownloadCommand => new AsyncCommand(DownloadPressedAsync);

        public IAsyncCommand DeleteAccountCommand => new AsyncCommand(DeleteAccountPressedAsync);

        #endregion

        #region Command functions

        /// <summary>
        /// Shows a progress toast before the request starts, so the user gets feedback while the
        /// download runs.
        /// </summary>
        private async Task DownloadPressedAsync()
        {
            IsBusy = true;

            try
            {
                ToastNotificationService.ShortAlert("Se descarcă...");
                await accountService.DownloadGdprCustomerInfoAsync();
            }
            catch
            {
                // This bare catch shows the generic message for every failure, including a
                // CustomException, unlike the delete handler.
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally { IsBusy = false; }
        }

        /// <summary>
        /// The success toast appears only if DeleteAccountAsync returns without throwing. A
        /// CustomException shows its own message in a long toast; other errors show the generic
        /// one.
        /// </summary>
        private async Task DeleteAccountPressedAsync()
        {
            IsBusy = true;

            try
            {
                await accountService.DeleteAccountAsync();
                ToastNotificationService.ShortAlert("Solicitarea pentru ștergerea contului a fost trimisă cu succes");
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
