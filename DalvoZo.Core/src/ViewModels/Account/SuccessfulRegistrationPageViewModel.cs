/*
 * Follows a successful registration. On initialization it reports a registration conversion event
 * alongside base initialization. Its continue command signs the user in with the email and
 * password held in secure storage and then closes the page.
 */
using DalvoZo.Core.ApiClient.Domain.Tracking;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Services.Account;
using DalvoZo.Core.Services.Tracking;
using DalvoZo.Core.Views.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed class SuccessfulRegistrationPageViewModel : BaseViewModel
    {
        private readonly IAccountService accountService;
        private readonly IFacebookConversionsService facebookConversionsService;

        public SuccessfulRegistrationPageViewModel(IAccountService accountService,
           IFacebookConversionsService facebookConversionsService) : base(true)
        {
            this.facebookConversionsService = facebookConversionsService;
            this.accountService = accountService;
        }

        #region Commands

        public IAsyncCommand ContinueCommand => new AsyncCommand(ContinuePressedAsync);

        #endregion Commands

        public override async Task InitializeAsync()
        {
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                facebookConversionsService.TrackEventAsync(ApiConversionsEventType.Registered),
            });
        }

        private async Task ContinuePressedAsync()
        {
            // IsBusy stays set for the whole sign-in and is cleared in the finally block whatever
            // the outcome.
            IsBusy = true;
            try
            {
                var email = await SecureStorage.GetAsync(Defaults.EmailKey);
                var password = await SecureStorage.GetAsync(Defaults.SecretKey);

                // If authentication throws, the page is not popped and no success toast is shown.
                await accountService.AuthenticateAsync(email, password, true);

                await MainPagesContainerPage.PopAsync(true);

                ToastNotificationService.ShortAlert("V-ați autentificat");
            }
            catch (Exception ex)
            {
                // Only CustomException messages reach the user, shown as long toasts. Any other
                // error shows the generic message briefly.
                if (ex is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                }
                else
                {
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
