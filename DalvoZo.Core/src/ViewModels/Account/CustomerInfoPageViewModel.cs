/*
 * Holds the customer's profile form. On initialisation it loads the profile from the account
 * service and, at the same time, the customer role from secure storage. Save checks the required
 * fields and the consent flag, then sends the update and replaces CustomerInfo with the server's
 * answer. It also stores the first name in secure storage. A CustomException shows its own message
 * as a long toast, while any other error shows a generic short toast.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Services.Account;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed class CustomerInfoPageViewModel : BaseViewModel
    {
        private readonly IAccountService accountService;

        private string customerRole;
        private CustomerInfoModel customerInfo;
        private bool isCheckedGdprConsent;

        public CustomerInfoPageViewModel(IAccountService accountService) : base(true)
        {
            this.accountService = accountService;
            // Consent starts checked, so the user must untick it for a save to be refused on
            // consent grounds.
            IsCheckedGdprConsent = true;
        }

        public string CustomerRole
        {
            get => customerRole;
            set
            {
                customerRole = value;
                OnPropertyChanged("CustomerRole");
            }
        }

        public CustomerInfoModel CustomerInfo
        {
            get => customerInfo;
            // The setter is private. The model is only replaced by a load or by a successful save.
            private set
            {
                customerInfo = value;
                OnPropertyChanged("CustomerInfo");
            }
        }

        public bool IsCheckedGdprConsent
        {
            get => isCheckedGdprConsent;
            set
            {
                isCheckedGdprConsent = value;
                OnPropertyChanged("IsCheckedGdprConsent");
            }
        }

        public IAsyncCommand GdprConsentToggleCommand => new AsyncCommand(GdprConsentTogglePressedAsync);

        public IAsyncCommand SaveCommand => new AsyncCommand(SavePressedAsync);

        public override async Task InitializeAsync()
        {
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                FetchCustomerInformationAsync(),
                FetchCustomerRoleAsync(),
            });
        }

        private Task GdprConsentTogglePressedAsync()
        {
            IsCheckedGdprConsent = !IsCheckedGdprConsent;
            return Task.CompletedTask;
        }

        private async Task SavePressedAsync()
        {
            IsBusy = true;

            try
            {
                // Validation failures throw CustomException so the catch below shows their
                // message. If CustomerInfo is still null, for example because the load failed,
                // reading its fields throws a different exception instead, and the generic message
                // is shown.
                if (IsInvalidEmail || string.IsNullOrWhiteSpace(CustomerInfo.FirstName) || string.IsNullOrWhiteSpace(CustomerInfo.LastName) ||
                    string.IsNullOrWhiteSpace(CustomerInfo.Email) || string.IsNullOrWhiteSpace(CustomerInfo.Phone))
                {
                    throw new CustomException("Unele câmpuri sunt necompletate sau nu conțin date valide");
                }

                if (!IsCheckedGdprConsent)
                {
                    throw new CustomException("Nu ați acceptat politica de confidențialitate");
                }

                var updateCustomerInfo = await accountService.UpdateCustomerInfoAsync(App.Mapper.Map<Core.ApiClient.Dtos.Customer.CustomerInfoModelDto>(CustomerInfo));

                // A null mapping result falls back to an empty model, so the next line can read
                // FirstName without a null check on CustomerInfo.
                CustomerInfo = App.Mapper.Map<CustomerInfoModel>(updateCustomerInfo) ?? new CustomerInfoModel();
                // The stored first name is refreshed from the server's reply, not from what was
                // typed.
                await SecureStorage.SetAsync(Defaults.FirstNameKey, CustomerInfo.FirstName);

                ToastNotificationService.ShortAlert("Informațiile au fost actualizate cu succes");
            }
            catch (Exception ex)
            {
                if (ex is CustomException customEx)
                {
                    ToastNotificationService.LongAlert(customEx.Message);
                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                // This runs after every path, including the early return in the catch, so the busy
                // flag is always cleared.
                IsBusy = false;
            }
        }

        private async Task FetchCustomerInformationAsync()
        {
            // The shimmer placeholder stays visible while the profile loads. The finally block
            // hides it on success and on error alike.
            IsVisibleShimmer = true;
            
            try
            {
                var customerInfo = await accountService.GetCustomerInfoAsync();
                CustomerInfo = App.Mapper.Map<CustomerInfoModel>(customerInfo);
            }
            catch (Exception ex)
            {
                if (ex is CustomException customEx)
                {
                    ToastNotificationService.LongAlert(customEx.Message);
                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                IsVisibleShimmer = false;
            }
        }

        private async Task FetchCustomerRoleAsync()
        {
            // SecureStorage returns null when the key has not been stored, and then CustomerRole
            // becomes null.
            CustomerRole = await SecureStorage.GetAsync(Defaults.CustomerRoleKey);
        }
    }
}
