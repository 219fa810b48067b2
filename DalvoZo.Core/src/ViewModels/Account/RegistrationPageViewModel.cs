/*
 * Backs the registration screen by holding the form data, toggling GDPR consent, and validating
 * and submitting a registration before rearranging the navigation stack. RegisterPressedAsync
 * checks the fields, then that the passwords match, then consent. A failed check throws a
 * CustomException whose message is shown as a long toast, while any other exception shows the
 * generic short toast. IsBusy is cleared in finally, so it is reset on every path.
 * LoginPressedAsync returns to the previous page and skips a PasswordRecoveryPage if one sits
 * directly below.
 */
using System;
using System.Threading.Tasks;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Account;
using DalvoZo.Core.Services.Account;
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed class RegistrationPageViewModel : ExternalLoginRegistrationViewModel
    {
        private readonly IAccountService accountService;
        private RegistrationModel registrationModel;

        private bool isHuaweiDevice;

        public RegistrationPageViewModel(IAccountService accountService) : base(accountService)
        {
            this.accountService = accountService;

            RegistrationModel = new RegistrationModel();

            // The case-insensitive match means any manufacturer string containing "Huawei" sets
            // the flag; otherwise it keeps its default of false.
            if (DeviceInfo.Manufacturer.Contains("Huawei", StringComparison.InvariantCultureIgnoreCase))
            {
                IsHuaweiDevice = true;
            }
        }

        public RegistrationModel RegistrationModel
        {
            get => registrationModel;
            private set
            {
                registrationModel = value;
                OnPropertyChanged(nameof(RegistrationModel));
            }
        }

        public bool IsHuaweiDevice
        {
            get => isHuaweiDevice;
            set
            {
                isHuaweiDevice = value;
                OnPropertyChanged(nameof(IsHuaweiDevice));
            }
        }

        /// <summary>
        /// Each read of these properties builds a new AsyncCommand instance.
        /// </summary>
        public IAsyncCommand GdprConsentToggleCommand => new AsyncCommand(GdprConsentTogglePressedAsync);

        public IAsyncCommand RegisterCommand => new AsyncCommand(RegisterPressedAsync);

        public IAsyncCommand LoginCommand => new AsyncCommand(LoginPressedAsync);

        private Task GdprConsentTogglePressedAsync()
        {
            RegistrationModel.IsCheckedGdprConsent = !RegistrationModel.IsCheckedGdprConsent;

            return Task.CompletedTask;
        }

        private async Task RegisterPressedAsync()
        {
            IsBusy = true;

            try
            {
                // IsInvalidEmail comes from the base class. The email must also contain
                // non-whitespace, while the passwords only need to be non-empty.
                if (IsInvalidEmail || string.IsNullOrWhiteSpace(RegistrationModel.Email) || string.IsNullOrEmpty(RegistrationModel.Password) || string.IsNullOrEmpty(RegistrationModel.ConfirmPassword))
                {
                    throw new CustomException("Unele câmpuri sunt necompletate sau nu conțin date valide");
                }

                // string.Equals with two strings compares ordinally, so the comparison is
                // case-sensitive.
                if (!string.Equals(RegistrationModel.Password, RegistrationModel.ConfirmPassword))
                {
                    throw new CustomException("Parolele nu coincid");
                }

                if (!RegistrationModel.IsCheckedGdprConsent)
                {
                    throw new CustomException("Nu ați acceptat politica de confidențialitate");
                }

                await accountService.RegisterAsync(RegistrationModel.Email, RegistrationModel.Password);

                await MainPagesContainerPage.PushAsync(new SuccessfulRegistrationPage(), true);

                // The count is read after the push, so it includes the success page.
                var navigationStackPageNumber = MainPagesContainerPage.MainNavigation.NavigationStack.Count;

                //This removes the pages between the first page and the newly pushed page.
                for (var i = 0; i < navigationStackPageNumber - 2; i++)
                {
                    // Index 1 is removed repeatedly because each removal shifts the rest down. For
                    // example, with a stack of root, A, Registration and Success, the count is 4,
                    // so the loop removes twice and leaves root followed by Success.
                    await MainPagesContainerPage.RemovePageAsync(MainPagesContainerPage.MainNavigation.NavigationStack[1]);
                }
            }
            catch (Exception exception)
            {
                if (exception is CustomException customException)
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

        private static async Task LoginPressedAsync()
        {
            var navigationStackPageNumber = MainPagesContainerPage.MainNavigation.NavigationStack.Count;

            // The entry at count minus 2 is the page under the current one; "as" gives null when
            // it is not a PasswordRecoveryPage.
            var page = MainPagesContainerPage.MainNavigation.NavigationStack[navigationStackPageNumber - 2] as PasswordRecoveryPage;

            if (page != null)
            {
                await MainPagesContainerPage.RemovePageAsync(page);
            }

            // The pop runs after any removal, so it lands on the page that was beneath the
            // recovery page.
            await MainPagesContainerPage.PopAsync(true, null);
        }
    }
}
