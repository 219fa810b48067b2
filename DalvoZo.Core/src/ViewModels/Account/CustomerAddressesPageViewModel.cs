/*
 * Holds the state behind the customer's address list, which shows the server's addresses and
 * switches between opening one for editing and choosing several for deletion. Addresses is rebuilt
 * on each reload, and the IsSelected flag on each address follows what SelectedAddresses holds. A
 * long press turns on selection mode. When the selected count falls to zero,
 * NumberOfSelectedAddresses turns the mode off again. Add and edit both go through
 * CreateEditAddressPage, which calls back into HandleAddressAddAsync or HandleAddressEditAsync.
 * Any change that succeeds on the server ends with RefreshAddressListAsync, so the list always
 * reflects the server and never local edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using DalvoZo.Core.ApiClient.Services.Customer;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.Views.Common;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed class CustomerAddressesPageViewModel : BaseViewModel
    {
        private readonly ICustomerApiService customerApiService;

        /// <summary>
        /// Set by AddNewAddressPressedAsync and read later by HandleAddressAddAsync, which copies
        /// its CustomProperties into the new address request. If the fetch fails it keeps its
        /// previous value, which is null at first.
        /// </summary>
        private CustomerAddressEdit customerAddressEdit;
        private ObservableRangeCollection<CoreAddressModel> addresses;
        private ObservableRangeCollection<CoreAddressModel> selectedAddresses;
        private int numberOfSelectedAddresses;
        private bool isMultipleSelectActivated;

        public CustomerAddressesPageViewModel(ICustomerApiService customerApiService) : base(true)
        {
            this.customerApiService = customerApiService;
            SelectedAddresses = new ObservableRangeCollection<CoreAddressModel>();
        }

        public ObservableRangeCollection<CoreAddressModel> Addresses
        {
            get => addresses;
            set
            {
                addresses = value;
                OnPropertyChanged("Addresses");
            }
        }

        /// <summary>
        /// This is private, so the view never binds to it. Membership is tested with Contains, so
        /// it depends on how CoreAddressModel compares for equality, while the IsSelected flags in
        /// Addresses are matched by Id.
        /// </summary>
        private ObservableRangeCollection<CoreAddressModel> SelectedAddresses
        {
            get => selectedAddresses;
            set
            {
                selectedAddresses = value;
                OnPropertyChanged("SelectedAddresses");
            }
        }

        public int NumberOfSelectedAddresses
        {
            get => numberOfSelectedAddresses;
            set
            {
                numberOfSelectedAddresses = value;

                // Reaching zero leaves selection mode. For example, with one address selected,
                // tapping it again removes it, the count becomes 0, and IsMultipleSelectActivated
                // turns false.
                if (value == 0)
                {
                    IsMultipleSelectActivated = false;
                }

                OnPropertyChanged("NumberOfSelectedAddresses");
            }
        }

        public bool IsMultipleSelectActivated
        {
            get => isMultipleSelectActivated;
            set
            {
                isMultipleSelectActivated = value;
                OnPropertyChanged("IsMultipleSelectActivated");
            }
        }

        /// <summary>
        /// Each read of a command property builds a new AsyncCommand around the same handler.
        /// </summary>
        public IAsyncCommand RefreshCommand => new AsyncCommand(RefreshPulledAsync);

        public IAsyncCommand DeleteMultipleAddressesCommand => new AsyncCommand(DeleteMultipleAddressesPressedAsync);

        public IAsyncCommand CancelMultipleAddressesSelectCommand => new AsyncCommand(CancelMultipleAddressesSelectPressedAsync);

        public IAsyncCommand<CoreAddressModel> AddressCommand => new AsyncCommand<CoreAddressModel>(AddressPressedAsync);

        public IAsyncCommand<CoreAddressModel> AddressLongPressedCommand => new AsyncCommand<CoreAddressModel>(AddressLongPressedAsync);

        public IAsyncCommand AddNewAddressCommand => new AsyncCommand(AddNewAddressPressedAsync);

        public override async Task InitializeAsync()
        {
            // The base initialisation and the first address load run at the same time, and this
            // waits for both.
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                RefreshAddressListAsync()
            });
        }

        private async Task RefreshPulledAsync()
        {
            await RefreshAddressListAsync();
        }

        private async Task DeleteMultipleAddressesPressedAsync()
        {
            // The delete runs only when the user picks the accept button. The message shows how
            // many addresses are selected.
            if (await Application.Current.MainPage.DisplayAlert("Confirmare", $"Doresti sa stergi {SelectedAddresses.Count} adrese?", "Da", "Nu"))
            {
                await AcceptButtonPressedAsync();
            }
        }

        private Task CancelMultipleAddressesSelectPressedAsync()
        {
            IsMultipleSelectActivated = false;

            // Flags are cleared on the matching items in Addresses, found by Id, so the view stops
            // showing them as selected before the selection itself is emptied.
            foreach (var selectedAddress in SelectedAddresses)
            {
                var address = Addresses.FirstOrDefault(a => a.Id == selectedAddress.Id);

                if (address != null)
                {
                    address.IsSelected = false;
                }
            }

            SelectedAddresses.Clear();

            return Task.CompletedTask;
        }

        private async Task AcceptButtonPressedAsync()
        {
            if (SelectedAddresses == null || SelectedAddresses.Count <= 0)
            {
                return;
            }

            // Deletes go one at a time, each awaited in turn. The list is then reloaded from the
            // server, so the view shows whatever the deletes actually did.
            foreach (var selectedAddress in SelectedAddresses)
            {
                await customerApiService.DeleteCustomerAddressAsync(selectedAddress.Id);
            }

            IsMultipleSelectActivated = false;
            await RefreshAddressListAsync();
        }

        private async Task AddressPressedAsync(CoreAddressModel coreAddress)
        {
            if (coreAddress == null)
            {
                return;
            }

            // In selection mode a tap toggles the address in or out of the selection. Outside it,
            // a tap opens the address for editing.
            if (IsMultipleSelectActivated)
            {
                if (SelectedAddresses.Contains(coreAddress))
                {
                    var address = Addresses.FirstOrDefault(a => a.Id == coreAddress.Id);

                    if (address != null)
                    {
                        address.IsSelected = false;
                    }

                    SelectedAddresses.Remove(coreAddress);
                }
                else
                {    
                    var address = Addresses.FirstOrDefault(a => a.Id == coreAddress.Id);

                    if (address != null)
                    {
                        address.IsSelected = true;
                    }

                    SelectedAddresses.Add(coreAddress);
                }

                // Updating the count here can end selection mode when the last address is
                // deselected.
                NumberOfSelectedAddresses = selectedAddresses.Count;
            }
            else
            {
                IsBusy = true;

                // The full edit model is fetched by Id. A non-OK status clears the busy flag and
                // does nothing more.
                var (statusCode, tempCustomerAddressEdit) = await customerApiService.GetCustomerAddressEditAsync(coreAddress.Id);
                if (statusCode != HttpStatusCode.OK)
                {
                    IsBusy = false;
                    return;
                }

                // The page receives HandleAddressEditAsync as its callback, so saving there leads
                // to an update request and then a reload.
                await MainPagesContainerPage.PushAsync(new CreateEditAddressPage(App.Mapper.Map<CustomerAddressEdit>(tempCustomerAddressEdit).Address,
                    HandleAddressEditAsync, "Editare adresă", true), true);

                IsBusy = false;
            }
        }

        private Task AddressLongPressedAsync(CoreAddressModel coreAddress)
        {
            if (coreAddress == null)
            {
                return Task.CompletedTask;
            }

            // The pressed address becomes the first selection, and the mode is switched on after
            // the count is set. Setting the count first matters: a count of 1 leaves the mode
            // alone, then the next line enables it.
            SelectedAddresses.Add(coreAddress);

            var address = Addresses.FirstOrDefault(a => a.Id == coreAddress.Id);

            if (address != null)
            {
                address.IsSelected = true;
            }

            NumberOfSelectedAddresses = selectedAddresses.Count;
            IsMultipleSelectActivated = true;

            return Task.CompletedTask;
        }

        private async Task AddNewAddressPressedAsync()
        {
            IsBusy = true;

            // The new address template comes from the server. The page still opens when the status
            // is not OK, and then it gets the previously stored model's address, or null.
            var (statusCode, tempCustomerAddressEdit) = await customerApiService.GetCustomerNewAddressModelAsync();

            if (statusCode == HttpStatusCode.OK)
            {
                customerAddressEdit = App.Mapper.Map<CustomerAddressEdit>(tempCustomerAddressEdit);
            }

            await MainPagesContainerPage.PushAsync(new CreateEditAddressPage(customerAddressEdit?.Address, HandleAddressAddAsync, "Adresă nouă", false), true);
            IsBusy = false;
        }

        private async Task HandleAddressAddAsync(object sender, EventArgs e)
        {
            // The callback acts only when the page supplies an AddingNewEventArgs whose NewObject
            // is a CoreAddressModel. Anything else is ignored without a reload.
            if (e is not AddingNewEventArgs args || args.NewObject is not CoreAddressModel newAddress)
            {
                return;
            }

            var newCustomerAddressEdit = new Core.ApiClient.Dtos.Customer.CustomerAddressEditModelDto
            {
                CustomProperties = customerAddressEdit?.CustomProperties ?? new Dictionary<string, object>(),
                Address = App.Mapper.Map<Core.ApiClient.Dtos.Common.CoreAddressDto>(newAddress),
            };

            var customerAddress =  await customerApiService.AddCustomerAddressAsync(new Core.ApiClient.Dtos.BaseModelDtoRequest<Core.ApiClient.Dtos.Customer.CustomerAddressEditModelDto>
            {
                Model = newCustomerAddressEdit,
                Form = new Dictionary<string, string>()
            });

            // If the add fails, the list is not reloaded, so the view stays as it was.
            if (customerAddress.Item1 != HttpStatusCode.OK)
            {
                return;
            }

            await RefreshAddressListAsync();
        }

        private async Task HandleAddressEditAsync(object sender, EventArgs e)
        {
            // Unlike the add path, an edit callback without a usable address still reloads the
            // list.
            if (e is not AddingNewEventArgs args || args.NewObject is not CoreAddressModel newAddress)
            {
                await RefreshAddressListAsync();
                return;
            }

            var editedCustomerAddress = new Core.ApiClient.Dtos.Customer.CustomerAddressEditModelDto
            {
                CustomProperties = new Dictionary<string, object>(),
                Address = App.Mapper.Map<Core.ApiClient.Dtos.Common.CoreAddressDto>(newAddress),
            };

            // A street id of 0 is sent as null. For example, 0 becomes null while 15 stays 15.
            editedCustomerAddress.Address.StreetId = editedCustomerAddress.Address.StreetId == 0 ? null : editedCustomerAddress.Address.StreetId;

            // The update is addressed by the edited address's own Id.
            var customerAddress = await customerApiService.UpdateCustomerAddressAsync(new Core.ApiClient.Dtos.BaseModelDtoRequest<Core.ApiClient.Dtos.Customer.CustomerAddressEditModelDto>
            {
                Model = editedCustomerAddress,
                Form = new Dictionary<string, string>()
            }, newAddress.Id);

            if (customerAddress.Item1 != HttpStatusCode.OK)
            {
                return;
            }

            await RefreshAddressListAsync();
        }

        private async Task RefreshAddressListAsync()
        {
            // The selection is emptied before fetching because the old instances will not be in
            // the new list.
            SelectedAddresses.Clear();
            await FetchCustomerAddressesAsync();
            // This clears the pull-to-refresh flag once the fetch is done, whether or not the
            // fetch succeeded.
            IsRefreshing = false;
        }

        private async Task FetchCustomerAddressesAsync()
        {
            var (statusCode, customerAddressesDto) = await customerApiService.GetCustomerAddressesAsync();

            // On a non-OK status, Addresses keeps its current content.
            if (statusCode != HttpStatusCode.OK)
            {
                return;
            }

            var tempAddresses = App.Mapper.Map<List<CoreAddressModel>>(customerAddressesDto.Addresses);
            Addresses = new ObservableRangeCollection<CoreAddressModel>(PrepareCustomerAddresses(tempAddresses));
        }

        /// <summary>
        /// Fills the display fields on each address in place and returns the same list. If Company
        /// has text, FullName is the company and ContactPerson is "first last". Otherwise FullName
        /// is "first last" and ContactPerson is empty. FullAddress joins the non-blank Building,
        /// Entrance and Apartment values, each followed by a comma with no space, then Address1.
        /// For example, Building "B1", Entrance "2", a blank Apartment and Address1 "Main St" give
        /// "B1,2,Main St".
        /// </summary>
        private static IEnumerable<CoreAddressModel> PrepareCustomerAddresses(IList<CoreAddressModel> tempAddresses)
        {
            foreach (var tempAddress in tempAddresses)
            {
                var isBusinessAddress = !string.IsNullOrWhiteSpace(tempAddress.Company);

                tempAddress.FullName = isBusinessAddress ? tempAddress.Company : $"{tempAddress.FirstName} {tempAddress.LastName}";
                tempAddress.ContactPerson = isBusinessAddress ? $"{tempAddress.FirstName} {tempAddress.LastName}" : string.Empty;
                tempAddress.FullAddress = "";
                tempAddress.FullAddress += string.IsNullOrWhiteSpace(tempAddress.Building) ? string.Empty : $"{tempAddress.Building},";
                tempAddress.FullAddress += string.IsNullOrWhiteSpace(tempAddress.Entrance) ? string.Empty : $"{tempAddress.Entrance},";
                tempAddress.FullAddress += string.IsNullOrWhiteSpace(tempAddress.Apartment) ? string.Empty : $"{tempAddress.Apartment},";
                tempAddress.FullAddress += tempAddress.Address1;
            }

            return tempAddresses;
        }
    }
}
