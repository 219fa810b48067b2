/*
 * Backs a page that creates or edits one customer address held in Address, and ties together
 * selection state, per-field validation and a chain of location pickers. Page events arrive as
 * async commands. Each text handler recomputes one invalid flag, and each flag setter paints the
 * matching border color on Address. Country, county, state, city and street are chosen in pushed
 * PickAddressLocationPage instances that report back through HandleLocationChangedAsync, which
 * stores the choice and may load and push the next picker. InitializeAsync must run after Address
 * is assigned; on confirm, CheckForErrors gates PrepareAddress, then the page is popped and
 * AddressInsertedEvent is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Services.Country;
using DalvoZo.Core.ApiClient.Services.Customer;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Common
{
    /// <summary>
    /// Throughout the class, true means invalid: the *Invalid flags, ValidateString and
    /// ValidateEmail all return or hold true when a value fails its check.
    /// </summary>
    public sealed class CreateEditAddressPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Serves the state, city, street and postal code lookups and the company search by VAT
        /// number.
        /// </summary>
        private readonly ICountryApiService countryApiService;
        /// <summary>
        /// Used only to delete the address on the server in DeletePressedAsync.
        /// </summary>
        private readonly ICustomerApiService customerApiService;
        private string title;
        private CoreAddressModel address;
        /// <summary>
        /// Current picker choices, kept apart from the ids stored on Address. InitializeAsync
        /// reconciles them with Address, the picker callback and the loaders change them, and
        /// PrepareAddress copies them back into Address. An item with Value "0" marks free text
        /// that is not in a catalog.
        /// </summary>
        private SelectListItem selectedCountry;
        private SelectListItem selectedState;
        private SelectListItem selectedCity;
        private SelectListItem selectedStreet;
        private bool showDeleteButton;
        /// <summary>
        /// One flag per form field, true while that field fails its check. A text handler updates
        /// one flag at a time, and CheckForErrors recomputes all of them before a save.
        /// </summary>
        private bool firstNameInvalid;
        private bool lastNameInvalid;
        private bool emailInvalid;
        private bool companyInvalid;
        private bool vatNumberInvalid;
        private bool registrationNumberInvalid;
        private bool countryInvalid;
        private bool stateInvalid;
        private bool cityInvalid;
        private bool countyInvalid;
        private bool addressInvalid;
        private bool streetNumberInvalid;
        private bool address2Invalid;
        private bool postalCodeInvalid;
        private bool phoneInvalid;
        private bool faxInvalid;
        private bool buildingInvalid;
        private bool entranceInvalid;
        private bool apartmentInvalid;

        public delegate Task HandleShippingAddressAddDel(object sender, EventArgs e);

        /// <summary>
        /// Public delegate field invoked after a confirm or a delete, with AddingNewEventArgs whose
        /// NewObject is the prepared address or null after a deletion. It must be assigned before
        /// either action runs, because invoking a null delegate throws NullReferenceException.
        /// </summary>
        public HandleShippingAddressAddDel AddressInsertedEvent;

        /// <summary>
        /// Only stores the services. The selections are built later in InitializeAsync, once
        /// Address has been assigned.
        /// </summary>
        public CreateEditAddressPageViewModel(ICountryApiService countryApiService, ICustomerApiService customerApiService) : base(true)
        {
            this.countryApiService = countryApiService;
            this.customerApiService = customerApiService;

            if (Address == null)
            {
                return;
            }
            selectedCountry = Address.AvailableCountries.FirstOrDefault(sc => sc.Selected) ?? Address.AvailableCountries.FirstOrDefault();
            selectedState = Address.AvailableStates.FirstOrDefault(ss => ss.Selected) ?? Address.AvailableStates.FirstOrDefault();
            selectedCity = Address.AvailableCities.FirstOrDefault(c => c.Selected) ?? Address.AvailableCities.FirstOrDefault();
            selectedStreet = Address.AvailableStreets.Any()
                ? Address.AvailableStreets.FirstOrDefault(s => s.Selected) ?? Address.AvailableCities.FirstOrDefault()
                : new SelectListItem { Selected = true, Text = Address.Address1, Value = "0" };
        }

        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Setting Address raises change notification, and ConfirmPressedAsync reassigns it after
        /// PrepareAddress so bindings refresh. The flag setters and text handlers tolerate a null
        /// Address; InitializeAsync, the command handlers and PrepareAddress read it without a
        /// check.
        /// </summary>
        public CoreAddressModel Address
        {
            get => address;
            set
            {
                address = value;
                OnPropertyChanged(nameof(Address));
            }
        }

        /// <summary>
        /// The four selection setters are private. The selections change through InitializeAsync,
        /// the picker callback, the company search and the street loader. The state and city
        /// loaders write the backing fields directly, which raises no change notification.
        /// </summary>
        public SelectListItem SelectedCountry
        {
            get => selectedCountry;
            private set
            {
                selectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }
        }

        public SelectListItem SelectedState
        {
            get => selectedState;
            private set
            {
                selectedState = value;
                OnPropertyChanged(nameof(SelectedState));
            }
        }

        public SelectListItem SelectedCity
        {
            get => selectedCity;
            private set
            {
                selectedCity = value;
                OnPropertyChanged(nameof(SelectedCity));
            }
        }

        public SelectListItem SelectedStreet
        {
            get => selectedStreet;
            private set
            {
                selectedStreet = value;
                OnPropertyChanged(nameof(SelectedStreet));
            }
        }

        public bool ShowDeleteButton
        {
            get => showDeleteButton;
            set
            {
                showDeleteButton = value;
                OnPropertyChanged(nameof(ShowDeleteButton));
            }
        }

        /// <summary>
        /// Each flag setter stores the value, then paints the matching border on Address red when
        /// invalid and lime green when valid, and notifies last. With no Address the flag is still
        /// stored but no color changes.
        /// </summary>
        public bool FirstNameInvalid
        {
            get => firstNameInvalid;
            set
            {
                firstNameInvalid = value;

                if (Address != null)
                {
                    Address.FirstNameBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(FirstNameInvalid));
            }
        }

        public bool LastNameInvalid
        {
            get => lastNameInvalid;
            set
            {
                lastNameInvalid = value;

                if (Address != null)
                {
                    Address.LastNameBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(LastNameInvalid));
            }
        }

        public bool EmailInvalid
        {
            get => emailInvalid;
            set
            {
                emailInvalid = value;

                if (Address != null)
                {
                    Address.EmailBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(EmailInvalid));
            }
        }

        public bool CompanyInvalid
        {
            get => companyInvalid;
            set
            {
                companyInvalid = value;

                if (Address != null)
                {
                    Address.CompanyBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(CompanyInvalid));
            }
        }

        public bool VatNumberInvalid
        {
            get => vatNumberInvalid;
            set
            {
                vatNumberInvalid = value;

                if (Address != null)
                {
                    Address.VatNumberBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(VatNumberInvalid));
            }
        }

        public bool RegistrationNumberInvalid
        {
            get => registrationNumberInvalid;
            set
            {
                registrationNumberInvalid = value;

                if (Address != null)
                {
                    Address.RegistrationNumberBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(RegistrationNumberInvalid));
            }
        }

        public bool CountryInvalid
        {
            get => countryInvalid;
            set
            {
                countryInvalid = value;

                if (Address != null)
                {
                    Address.CountryBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(CountryInvalid));
            }
        }

        public bool StateInvalid
        {
            get => stateInvalid;
            set
            {
                stateInvalid = value;

                if (Address != null)
                {
                    Address.StateBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(StateInvalid));
            }
        }

        public bool CityInvalid
        {
            get => cityInvalid;
            set
            {
                cityInvalid = value;

                if (Address != null)
                {
                    Address.CityBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(CityInvalid));
            }
        }

        public bool CountyInvalid
        {
            get => countyInvalid;
            set
            {
                countyInvalid = value;

                if (Address != null)
                {
                    Address.CountyBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(CountyInvalid));
            }
        }

        /// <summary>
        /// This flag covers the street line Address1 and colors StreetBorderColor.
        /// </summary>
        public bool AddressInvalid
        {
            get => addressInvalid;
            set
            {
                addressInvalid = value;

                if (Address != null)
                {
                    Address.StreetBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(AddressInvalid));
            }
        }

        public bool StreetNumberInvalid
        {
            get => streetNumberInvalid;
            set
            {
                streetNumberInvalid = value;

                if (Address != null)
                {
                    Address.StreetNumberBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(StreetNumberInvalid));
            }
        }

        public bool Address2Invalid
        {
            get => address2Invalid;
            set
            {
                address2Invalid = value;

                if (Address != null)
                {
                    Address.Address2BorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(Address2Invalid));
            }
        }

        /// <summary>
        /// The postal code flag colors ZipPostalCodeBorderColor.
        /// </summary>
        public bool PostalCodeInvalid
        {
            get => postalCodeInvalid;
            set
            {
                postalCodeInvalid = value;

                if (Address != null)
                {
                    Address.ZipPostalCodeBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(PostalCodeInvalid));
            }
        }

        public bool PhoneInvalid
        {
            get => phoneInvalid;
            set
            {
                phoneInvalid = value;

                if (Address != null)
                {
                    Address.PhoneNumberBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(PhoneInvalid));
            }
        }

        public bool FaxInvalid
        {
            get => faxInvalid;
            set
            {
                faxInvalid = value;

                if (Address != null)
                {
                    Address.FaxBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(FaxInvalid));
            }
        }

        public bool BuildingInvalid
        {
            get => buildingInvalid;
            set
            {
                buildingInvalid = value;

                if (Address != null)
                {
                    Address.BuildingBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(BuildingInvalid));
            }
        }

        public bool EntranceInvalid
        {
            get => entranceInvalid;
            set
            {
                entranceInvalid = value;

                if (Address != null)
                {
                    Address.EntranceBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(EntranceInvalid));
            }
        }

        public bool ApartmentInvalid
        {
            get => apartmentInvalid;
            set
            {
                apartmentInvalid = value;

                if (Address != null)
                {
                    Address.ApartmentBorderColor = value ? Color.Red : Color.LimeGreen;
                }

                OnPropertyChanged(nameof(ApartmentInvalid));
            }
        }

        /// <summary>
        /// Each read of a command property builds a new AsyncCommand around the private handler.
        /// </summary>
        public IAsyncCommand DeleteCommand => new AsyncCommand(DeletePressedAsync);

        public IAsyncCommand PhysicalPersonCommand => new AsyncCommand(PhysicalPersonPressedAsync);

        public IAsyncCommand JuridicalPersonCommand => new AsyncCommand(JuridicalPersonPressedAsync);

        public IAsyncCommand ConfirmCommand => new AsyncCommand(ConfirmPressedAsync);

        public IAsyncCommand SearchCompanyCommand => new AsyncCommand(SearchCompanyPressedAsync);

        public IAsyncCommand CountryCommand => new AsyncCommand(CountryPressedAsync);

        public IAsyncCommand StateCommand => new AsyncCommand(StatePressedAsync);

        public IAsyncCommand CityCommand => new AsyncCommand(CityPressedAsync);

        public IAsyncCommand StreetCommand => new AsyncCommand(StreetPressedAsync);

        /// <summary>
        /// The text-changed commands each rerun one field's check so its border color updates while
        /// the user types.
        /// </summary>
        public IAsyncCommand FirstNameTextChangedCommand => new AsyncCommand(FirstNameTextChangedAsync);

        public IAsyncCommand LastNameTextChangedCommand => new AsyncCommand(LastNameTextChangedAsync);

        public IAsyncCommand CompanyTextChangedCommand => new AsyncCommand(CompanyTextChangedAsync);

        public IAsyncCommand VatNumberTextChangedCommand => new AsyncCommand(VatNumberTextChangedAsync);

        public IAsyncCommand RegistrationNumberTextChangedCommand => new AsyncCommand(RegistrationNumberTextChangedAsync);

        public IAsyncCommand EmailTextChangedCommand => new AsyncCommand(EmailTextChangedAsync);

        public IAsyncCommand CityTextChangedCommand => new AsyncCommand(CityTextChangedAsync);

        public IAsyncCommand CountyTextChangedCommand => new AsyncCommand(CountyTextChangedAsync);

        public IAsyncCommand StreetTextChangedCommand => new AsyncCommand(StreetTextChangedAsync);

        public IAsyncCommand StreetNumberTextChangedCommand => new AsyncCommand(StreetNumberTextChangedAsync);

        public IAsyncCommand Address2TextChangedCommand => new AsyncCommand(Address2TextChangedAsync);

        public IAsyncCommand ZipPostalCodeTextChangedCommand => new AsyncCommand(ZipPostalCodeTextChangedAsync);

        public IAsyncCommand BuildingTextChangedCommand => new AsyncCommand(BuildingTextChangedAsync);

        public IAsyncCommand EntranceTextChangedCommand => new AsyncCommand(EntranceTextChangedAsync);

        public IAsyncCommand ApartmentTextChangedCommand => new AsyncCommand(ApartmentTextChangedAsync);

        public IAsyncCommand PhoneNumberTextChangedCommand => new AsyncCommand(PhoneNumberTextChangedAsync);

        public IAsyncCommand FaxNumberTextChangedCommand => new AsyncCommand(FaxNumberTextChangedAsync);

        /// <summary>
        /// Resolves each selection by matching the stored id against the item values as strings.
        /// For example, CountryId 40 selects the country whose Value is "40". If no item matches,
        /// country and state fall back to the first item, or null on an empty list.
        /// </summary>
        public override Task InitializeAsync()
        {
            SelectedCountry = Address.AvailableCountries.FirstOrDefault(ac => ac.Value == Address.CountryId.ToString());

            if (SelectedCountry == null)
            {
                SelectedCountry = Address.AvailableCountries.FirstOrDefault();
            }

            SelectedState = Address.AvailableStates.FirstOrDefault(state => state.Value == Address.StateProvinceId.ToString());

            if (SelectedState == null)
            {
                SelectedState = Address.AvailableStates.FirstOrDefault();
            }

            SelectedCity = Address.AvailableCities.FirstOrDefault(ac => ac.Value == Address.CityId.ToString());

            // When no catalog city matches but Address.City has text, a free-text item with Value
            // "0" keeps the typed name; PrepareAddress later turns that 0 into a null CityId.
            if (SelectedCity == null)
            {
                SelectedCity = string.IsNullOrEmpty(Address.City)
                    ? Address.AvailableCities.FirstOrDefault()
                    : new SelectListItem { Selected = true, Text = Address.City, Value = "0" };
            }

            SelectedStreet = Address.AvailableStreets.FirstOrDefault(street => street.Value == Address.StreetId.ToString());

            // Streets follow the same rule as cities: a typed Address1 outside the catalog becomes
            // a Value "0" item, otherwise the first catalog street is used.
            if (SelectedStreet == null)
            {
                SelectedStreet = string.IsNullOrEmpty(Address.Address1)
                    ? Address.AvailableStreets.FirstOrDefault()
                    : new SelectListItem { Selected = true, Text = Address.Address1, Value = "0" };
            }

            return base.InitializeAsync();
        }

        /// <summary>
        /// An address with Id 0 is left alone and nothing happens. Otherwise the user confirms in a
        /// yes/no alert, the server record is deleted, the page is popped, and listeners receive a
        /// null NewObject to signal the removal.
        /// </summary>
        private async Task DeletePressedAsync()
        {
            if (Address.Id == 0)
            {
                return;
            }

            // DisplayAlert returns true for the accept button, so declining returns before any
            // server call.
            var result = await Application.Current.MainPage.DisplayAlert("Confirmare", "Dorești să ștergi această adresă?", "Da", "Nu");

            if (!result)
            {
                return;
            }

            // If the delete call throws, the page stays open and the event is not raised.
            await customerApiService.DeleteCustomerAddressAsync(Address.Id);
            await MainPagesContainerPage.PopAsync();
            
            var emptyEventArgs = new AddingNewEventArgs { NewObject = null };
            await AddressInsertedEvent(this, emptyEventArgs);
        }

        /// <summary>
        /// Switching between a private person and a company only flips IsCompany. That decides
        /// whether CheckForErrors checks the company, VAT and registration fields and whether they
        /// count.
        /// </summary>
        private Task PhysicalPersonPressedAsync()
        {
            Address.IsCompany = false;
            return Task.CompletedTask;
        }

        private Task JuridicalPersonPressedAsync()
        {
            Address.IsCompany = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs every check first so all borders update. Only when nothing is invalid does it write
        /// the selections into Address, pop the page, and hand the prepared address to
        /// AddressInsertedEvent.
        /// </summary>
        private async Task ConfirmPressedAsync()
        {
            var hasError = CheckForErrors();

            if (hasError)
            {
                return;
            }
            
            // PrepareAddress changes the same instance in place; reassigning it through the
            // property raises change notification.
            Address = PrepareAddress(Address);
            await MainPagesContainerPage.PopAsync();
            
            var addingNewEventArgs = new AddingNewEventArgs { NewObject = Address };
            await AddressInsertedEvent(this, addingNewEventArgs);
        }

        /// <summary>
        /// Looks up a company by the typed VAT number and returns early when there is no result or
        /// the name is empty. It then copies the name and, only for fields whose Enabled flag is
        /// set, the phone, postal code, state and registration number.
        /// </summary>
        private async Task SearchCompanyPressedAsync()
        {
            var companyDetailsResult = await countryApiService.GetCompanyDetails(Address.VatNumber);
            var companyDetails = companyDetailsResult.response;

            if (companyDetails == null || string.IsNullOrEmpty(companyDetails.Name))
            {
                return;
            }

            Address.Company = companyDetails.Name;

            // The Enabled guards keep data out of fields the form does not show.
            if (Address.PhoneEnabled)
            {
                Address.PhoneNumber = companyDetails.PhoneNumber;
            }

            if (Address.ZipPostalCodeEnabled)
            {
                Address.ZipPostalCode = companyDetails.ZipPostalCode;
            }

            if (Address.StateProvinceEnabled)
            {
                // If no state name matches, the county shown and saved stays as it was.
                SelectedState = Address.AvailableStates.FirstOrDefault(s => s.Text.Equals(companyDetails.StateProvince, StringComparison.InvariantCultureIgnoreCase)) ?? selectedState;
            }

            if (Address.RegistrationNumberEnabled)
            {
                Address.RegistrationNumber = companyDetails.RegistrationNumber;
            }

            if (Address.ZipPostalCodeEnabled)
            {
                Address.ZipPostalCode = companyDetails.ZipPostalCode;
            }
        }

        /// <summary>
        /// Pushes the country picker with HandleLocationChangedAsync as its callback. The flag is
        /// computed from the selection as it stands once the push completes, and the callback
        /// recomputes it when a choice comes back.
        /// </summary>
        private async Task CountryPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new PickAddressLocationPage(ChoosingLocationStep.Country, "Selectați țara", "Caută țara", Address.AvailableCountries, HandleLocationChangedAsync));
            // A null selection compares as not equal to "0", so a missing country is not flagged
            // here; only the Value "0" item is.
            CountryInvalid = selectedCountry?.Value == "0";
        }

        private async Task StatePressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new PickAddressLocationPage(ChoosingLocationStep.State, "Selectați județul", "Caută județul", Address.AvailableStates, HandleLocationChangedAsync));
            StateInvalid = selectedState?.Value == "0";
        }

        /// <summary>
        /// The final argument is the open-text flag, which HandleLocationChangedAsync also passes.
        /// For cities it is always true, so a name outside the catalog can be entered.
        /// </summary>
        private async Task CityPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(
                new PickAddressLocationPage(
                    ChoosingLocationStep.City, 
                    "Selectați orașul", 
                    "Caută orașul",
                    Address.AvailableCities, 
                    HandleLocationChangedAsync,
                    true));

            // With the city catalog, a city is invalid when none is selected or the selection is a
            // Value "0" free-text item. Without the catalog, only blank Address.City counts.
            // Either way the flag is false unless CityRequired is set.
            CityInvalid = Address.CityRequired && ((Address.UseCityCatalog && (selectedCity == null || selectedCity.Value == "0")) || (!Address.UseCityCatalog && string.IsNullOrWhiteSpace(Address.City)));
        }

        /// <summary>
        /// Free street text is allowed unless ForceStreetCatalog is set.
        /// </summary>
        private async Task StreetPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(
                new PickAddressLocationPage(
                    ChoosingLocationStep.Street, 
                    "Selectați strada",
                    "Caută strada",
                    Address.AvailableStreets, 
                    HandleLocationChangedAsync, 
                    !Address.ForceStreetCatalog));

            // With the street catalog, the street is flagged only when no street is selected,
            // since ValidateString of the empty fallback is true. Without the catalog, Address1
            // goes through ValidateString.
            AddressInvalid = Address.StreetAddressEnabled && (((SelectedStreet == null && Address.UseStreetCatalog && ValidateString(SelectedStreet?.Text ?? string.Empty)) || (!Address.UseStreetCatalog && ValidateString(Address.Address1))));
        }

        /// <summary>
        /// The first and last name checks run whether or not the fields are required, so a blank
        /// name is always flagged.
        /// </summary>
        private Task FirstNameTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            FirstNameInvalid = ValidateString(Address.FirstName);
            return Task.CompletedTask;
        }

        private Task LastNameTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            LastNameInvalid = ValidateString(Address.LastName);
            return Task.CompletedTask;
        }

        private Task CompanyTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            // Optional fields use the pattern Required && ValidateString, so a field that is not
            // required is never flagged, whatever its content.
            CompanyInvalid = Address.CompanyRequired && ValidateString(Address.Company);
            return Task.CompletedTask;
        }

        private Task VatNumberTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            VatNumberInvalid = Address.VatNumberRequired && ValidateString(Address.VatNumber);

            return Task.CompletedTask;
        }

        private Task RegistrationNumberTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            RegistrationNumberInvalid = Address.RegistrationNumberRequired && ValidateString(Address.RegistrationNumber);

            return Task.CompletedTask;
        }

        private Task EmailTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            // Email is checked unconditionally; a blank email counts as invalid.
            EmailInvalid = ValidateEmail(Address.Email);
            return Task.CompletedTask;
        }

        private Task CityTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            CityInvalid = Address.CityRequired && ((Address.UseCityCatalog && (selectedCity == null || selectedCity.Value == "0")) || (!Address.UseCityCatalog && string.IsNullOrWhiteSpace(Address.City)));
            return Task.CompletedTask;
        }

        private Task CountyTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            CountyInvalid = Address.CountyRequired && ValidateString(Address.County);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Rechecks the street, then tries to fill the postal code from the street catalog when the
        /// code, catalog and street number are all enabled, a catalog street id above 0 is set, and
        /// a house number is present.
        /// </summary>
        private async Task StreetTextChangedAsync()
        {
            if (Address == null)
            {
                return;
            }

            AddressInvalid = Address.StreetAddressEnabled && ((SelectedStreet == null && Address.UseStreetCatalog && ValidateString(SelectedStreet?.Text ?? string.Empty)) || (!Address.UseStreetCatalog && ValidateString(Address.Address1)));

            // StreetId is nullable, so the pattern "is > 0" is false for null as well as for 0 or
            // below.
            var showStreetPostalCodes = Address.ZipPostalCodeEnabled && Address.UseStreetCatalog && Address.StreetNumberEnabled && Address.StreetId is > 0 && !string.IsNullOrWhiteSpace(Address.StreetNumber);

            if (!showStreetPostalCodes)
            {
                return;
            }

            try
            {
                // Only a purely numeric house number above zero triggers the lookup. For example,
                // "15" looks up codes, "0" returns, and "15B" makes Convert.ToInt32 throw
                // FormatException, which the catch swallows and leaves the postal code unchanged.
                if (Convert.ToInt32(Address.StreetNumber) <= 0)
                {
                    return;
                }

                // The lookup overwrites any typed postal code. Failures in the service call are
                // also swallowed by the surrounding catch.
                Address.ZipPostalCode = await GetZipPostalCodeByStreetAsync(Address.StreetId.ToString(), Address.StreetNumber);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Same postal code lookup as StreetTextChangedAsync, triggered by the house number instead
        /// of the street, after the number's own required check.
        /// </summary>
        private async Task StreetNumberTextChangedAsync()
        {
            if (Address == null)
            {
                return;
            }

            StreetNumberInvalid = Address.StreetNumberRequired && ValidateString(Address.StreetNumber);

            var showStreetPostalCodes = Address.ZipPostalCodeEnabled && Address.UseStreetCatalog && Address.StreetNumberEnabled && Address.StreetId is > 0 && !string.IsNullOrWhiteSpace(Address.StreetNumber);

            if (!showStreetPostalCodes)
            {
                return;
            }

            try
            {
                if (Convert.ToInt32(Address.StreetNumber) <= 0)
                {
                    return;
                }

                Address.ZipPostalCode = await GetZipPostalCodeByStreetAsync(Address.StreetId.ToString(), Address.StreetNumber);
            }
            catch
            {
                // ignored
            }
        }

        private Task Address2TextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            Address2Invalid = Address.StreetAddress2Required && ValidateString(Address.Address2);
            return Task.CompletedTask;
        }

        private Task ZipPostalCodeTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            // Besides ValidateString, a required code must be 4 to 8 characters long, so a 3- or
            // 9-character code is flagged whatever ValidateString returns. When the code is null
            // the length pattern is false, but ValidateString of null is already true.
            PostalCodeInvalid = Address.ZipPostalCodeRequired && (ValidateString(Address.ZipPostalCode) || Address.ZipPostalCode?.Length is < 4 or > 8);
            return Task.CompletedTask;
        }

        private Task BuildingTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            BuildingInvalid = Address.BuildingRequired && ValidateString(Address.Building);
            return Task.CompletedTask;
        }

        private Task EntranceTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            EntranceInvalid = Address.EntranceRequired && ValidateString(Address.Entrance);
            return Task.CompletedTask;
        }

        private Task ApartmentTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            ApartmentInvalid = Address.ApartmentRequired && ValidateString(Address.Apartment);
            return Task.CompletedTask;
        }

        private Task PhoneNumberTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            PhoneInvalid = Address.PhoneRequired && ValidateString(Address.PhoneNumber);
            return Task.CompletedTask;
        }

        private Task FaxNumberTextChangedAsync()
        {
            if (Address == null)
            {
                return Task.CompletedTask;
            }

            FaxInvalid = Address.FaxRequired && ValidateString(Address.FaxNumber);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Callback that every picker invokes with AddingNewEventArgs. NewObject must be a
        /// two-element tuple of the step and the chosen SelectListItem; anything else is ignored.
        /// It stores the choice for that step, rechecks the step's field, and, when a later
        /// location level is enabled, loads that level's items and pushes the next picker with
        /// itself as callback. Because it is async void, exceptions are not returned to the picker.
        /// </summary>
        private async void HandleLocationChangedAsync(object sender, EventArgs e)
        {
            // ITuple matches any value tuple, so (ChoosingLocationStep, SelectListItem) passes
            // while a tuple in the other order fails the type tests and returns.
            if (e is not AddingNewEventArgs {NewObject: ITuple {Length: 2} valueTuple } || valueTuple[0] is not ChoosingLocationStep step || valueTuple[1] is not SelectListItem selectedLocation)
            {
                return;
            }

            var nextStep = ChoosingLocationStep.None;

            switch (step)
            {
                
                case ChoosingLocationStep.Country:
                    // A non-numeric value stores CountryId 0.
                    Address.CountryId = int.TryParse(selectedLocation.Value, out var cId) ? cId : 0;
                    SelectedCountry = selectedLocation;
                    CountryInvalid = selectedCountry?.Value == "0";

                    // The next level is chosen by the first enabled flag in the order county,
                    // state, city, street. The street step depends on StreetNumberEnabled rather
                    // than StreetAddressEnabled.
                    nextStep = Address.CountyEnabled
                        ? ChoosingLocationStep.County
                        : Address.StateProvinceEnabled
                            ? ChoosingLocationStep.State
                            : Address.CityEnabled
                                ? ChoosingLocationStep.City
                                : Address.StreetNumberEnabled
                                    ? ChoosingLocationStep.Street
                                    : ChoosingLocationStep.None;

                    break;
                case ChoosingLocationStep.County:
                    // County keeps only the chosen text; no county id is stored.
                    Address.County = selectedLocation.Text;

                    CountyInvalid = Address.CountyRequired && ValidateString(Address.County);

                    nextStep = Address.StateProvinceEnabled
                        ? ChoosingLocationStep.State
                        : Address.CityEnabled
                            ? ChoosingLocationStep.City
                            : Address.StreetNumberEnabled
                                ? ChoosingLocationStep.Street
                                : ChoosingLocationStep.None;

                    break;
                case ChoosingLocationStep.State:
                    // A non-numeric value stores StateProvinceId 0, which the city loader then
                    // passes on as "0".
                    Address.StateProvinceId = int.TryParse(selectedLocation.Value, out var sId) ? sId : 0;
                    SelectedState = selectedLocation;
                    StateInvalid = selectedState?.Value == "0";

                    nextStep = Address.CityEnabled
                        ? ChoosingLocationStep.City
                        : Address.StreetNumberEnabled
                            ? ChoosingLocationStep.Street
                            : ChoosingLocationStep.None;

                    break;
                case ChoosingLocationStep.City:
                    // A non-numeric value and a Value "0" free-text item both end as a null
                    // CityId, so only real catalog ids are kept.
                    Address.CityId = int.TryParse(selectedLocation.Value, out var ciId) ? ciId : (int?)null;

                    if (Address.CityId == 0)
                    {
                        Address.CityId = null;
                    }

                    // A pick with blank text leaves the previous city selection in place.
                    if (!string.IsNullOrWhiteSpace(selectedLocation.Text))
                    {
                        SelectedCity = selectedLocation;
                    }

                    CityInvalid = Address.CityRequired && ((Address.UseCityCatalog && (selectedCity == null || selectedCity.Value == "0")) || (!Address.UseCityCatalog && string.IsNullOrWhiteSpace(Address.City)));

                    nextStep = Address.StreetNumberEnabled
                        ? ChoosingLocationStep.Street
                        : ChoosingLocationStep.None;

                    break;
                case ChoosingLocationStep.Street:
                    // Street ids follow the city rule: a non-numeric or 0 value becomes null.
                    Address.StreetId = int.TryParse(selectedLocation.Value, out var shId) ? shId : (int?)null;

                    if (Address.StreetId == 0)
                    {
                        Address.StreetId = null;
                    }

                    // Only a non-blank pick replaces both the street line Address1 and the
                    // selection.
                    if (!string.IsNullOrWhiteSpace(selectedLocation.Text))
                    {
                        Address.Address1 = selectedLocation.Text;
                        SelectedStreet = selectedLocation;
                    }

                    // Street is the last level, so the chain ends here.
                    AddressInvalid = Address.StreetAddressEnabled && ((SelectedStreet == null && Address.UseStreetCatalog && ValidateString(SelectedStreet?.Text ?? string.Empty)) || (!Address.UseStreetCatalog && ValidateString(Address.Address1)));
                    nextStep = ChoosingLocationStep.None;


                    break;
                case ChoosingLocationStep.None:
                    nextStep = ChoosingLocationStep.None;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The chain stops when no later level is enabled or the reported step was None.
            if (nextStep == ChoosingLocationStep.None)
            {
                return;
            }

            var locationTitle = string.Empty;
            var placeholder = string.Empty;
            var items = new List<SelectListItem>();
            var allowOpenText = false;

            // Only City, State and Street have a case here. Any other next step keeps the empty
            // title, placeholder and list and is pushed with those defaults.
            switch (nextStep)
            {
                case ChoosingLocationStep.City:
                    locationTitle = "Selectați orașul";
                    placeholder = "Caută orașul";
                    allowOpenText = true;
                    // Items come from the service for the current state id. The state and street
                    // loaders return an empty list on a non-OK status, but the city loader returns
                    // null, so the picker can receive null.
                    items = await GetCitiesByStateIdAsync(Address.StateProvinceId.ToString());
                    break;
                case ChoosingLocationStep.State:
                    locationTitle = "Selectați județul";
                    placeholder = "Caută județul";
                    items = await GetStatesByCountryIdAsync(Address.CountryId.GetValueOrDefault());
                    break;
                case ChoosingLocationStep.Street:
                    locationTitle = "Selectați strada";
                    placeholder = "Caută strada";
                    // The street picker accepts free text unless ForceStreetCatalog is set,
                    // matching StreetPressedAsync.
                    allowOpenText = !Address.ForceStreetCatalog;
                    items = await GetStreetsByCityIdAsync(Address.CityId.ToString());
                    break;
            }

            await MainPagesContainerPage.PushAsync(new PickAddressLocationPage(nextStep, locationTitle, placeholder, items, HandleLocationChangedAsync, allowOpenText));
        }

        /// <summary>
        /// Copies the chosen country, state, city and street into the model, but only for enabled
        /// levels whose selection exists and has a numeric value. It then derives the display
        /// fields FullName, StateProvinceName, PhoneNumber and FullAddress. It changes and returns
        /// the same instance it is given.
        /// </summary>
        private CoreAddressModel PrepareAddress(CoreAddressModel addressModel)
        {
            // The company name becomes the display name only when the company field is enabled and
            // filled, even if IsCompany is false.
            var hasCompany = Address.CompanyEnabled && !string.IsNullOrEmpty(addressModel.Company);

            if (addressModel.CountryEnabled && selectedCountry != null && int.TryParse(selectedCountry.Value, out var countryId))
            {
                addressModel.CountryId = countryId;
                addressModel.CountryName = selectedCountry.Text;
            }

            if (addressModel.StateProvinceEnabled && selectedState != null && int.TryParse(selectedState.Value, out var stateProvinceId))
            {
                addressModel.StateProvinceId = stateProvinceId;
                addressModel.StateProvinceName = selectedState.Text;
            }

            // The city name is taken from the selection only when the city catalog is used;
            // otherwise the typed City text is kept.
            if (addressModel.CityEnabled && addressModel.UseCityCatalog && selectedCity != null && int.TryParse(selectedCity.Value, out var cityId))
            {
                addressModel.CityId = cityId == 0 ? null : cityId;
                addressModel.City = selectedCity.Text;
            }

            // A free-text street with Value "0" clears StreetId to null, while Address1 keeps its
            // text.
            if (addressModel.StreetAddressEnabled && SelectedStreet != null && int.TryParse(SelectedStreet.Value, out var streetId))
            {
                addressModel.StreetId = streetId == 0 ? null : streetId;
            }

            // For a person this joins the names with a single space, for example "Ana" and "Pop"
            // give "Ana Pop".
            addressModel.FullName = hasCompany ? addressModel.Company : $"{addressModel.FirstName} {addressModel.LastName}";
            // This replaces the name set from the selection above with the catalog text for the
            // stored id, and becomes null when no available state carries that id.
            addressModel.StateProvinceName = addressModel.AvailableStates.FirstOrDefault(a => a.Value == addressModel.StateProvinceId.ToString())?.Text;

            if (!string.IsNullOrWhiteSpace(addressModel.PhoneNumber))
            {
                // Strips parentheses and hyphens, for example "(0721)-123" becomes "0721123".
                // Spaces are left in.
                addressModel.PhoneNumber = addressModel.PhoneNumber.Replace("(", "").Replace(")", "").Replace("-", "");
            }

            // Building, entrance and apartment are each added with a trailing comma when present.
            // For example, Building "B1", a blank entrance, Apartment "12", City "Town", state
            // "Region", Address1 "Main St" and code "400000" give "B1,12,Town, Region,Main St,
            // 400000".
            addressModel.FullAddress = "";
            addressModel.FullAddress += string.IsNullOrWhiteSpace(addressModel.Building) ? string.Empty : addressModel.Building + ",";
            addressModel.FullAddress += string.IsNullOrWhiteSpace(addressModel.Entrance) ? string.Empty : addressModel.Entrance + ",";
            addressModel.FullAddress += string.IsNullOrWhiteSpace(addressModel.Apartment) ? string.Empty : addressModel.Apartment + ",";

            addressModel.FullAddress += addressModel.City + ", " + addressModel.StateProvinceName + "," + addressModel.Address1 + ", " + addressModel.ZipPostalCode;

            return addressModel;
        }

        /// <summary>
        /// Recomputes each flag before combining them, so every field's border reflects its current
        /// state after a confirm. With no Address it reports no error.
        /// </summary>
        private bool CheckForErrors()
        {
            if (Address == null)
            {
                return false;
            }

            // Company, VAT and registration flags are recomputed only for a company address. For a
            // private person they keep their last values, which do not count in the result below.
            if (Address.IsCompany)
            {
                CompanyInvalid = Address.CompanyRequired && ValidateString(Address.Company);
                VatNumberInvalid = Address.VatNumberRequired && ValidateString(Address.VatNumber);
                RegistrationNumberInvalid = Address.RegistrationNumberRequired && ValidateString(Address.RegistrationNumber);
            }

            // All assignments run before the combined check, rather than stopping at the first
            // failure, so that every flag and border color is refreshed.
            EmailInvalid = ValidateEmail(Address.Email);
            FirstNameInvalid = ValidateString(Address.FirstName);
            LastNameInvalid = ValidateString(Address.LastName);
            // As in the pickers, only an explicit Value "0" item marks country or state as
            // invalid; a null selection passes.
            CountryInvalid = selectedCountry?.Value == "0";
            StateInvalid = selectedState?.Value == "0";
            // Uses the same city rule as CityPressedAsync and the text handler: with the catalog a
            // free-text city counts as invalid.
            CityInvalid = Address.CityRequired && ((Address.UseCityCatalog && (selectedCity == null || selectedCity.Value == "0")) || (!Address.UseCityCatalog && string.IsNullOrWhiteSpace(Address.City)));
            CountyInvalid = Address.CountyRequired && ValidateString(Address.County);
            // Same street rule as StreetPressedAsync: with the catalog only a missing selection
            // fails.
            AddressInvalid = Address.StreetAddressEnabled && ((SelectedStreet == null && Address.UseStreetCatalog && ValidateString(SelectedStreet?.Text ?? string.Empty)) || (!Address.UseStreetCatalog && ValidateString(Address.Address1)));
            StreetNumberInvalid = Address.StreetNumberRequired && ValidateString(Address.StreetNumber);
            Address2Invalid = Address.StreetAddress2Required && ValidateString(Address.Address2);
            // Same postal code rule as ZipPostalCodeTextChangedAsync, 4 to 8 characters when
            // required.
            PostalCodeInvalid = Address.ZipPostalCodeRequired && (ValidateString(Address.ZipPostalCode) || Address.ZipPostalCode?.Length is < 4 or > 8);
            PhoneInvalid = Address.PhoneRequired && ValidateString(Address.PhoneNumber);
            FaxInvalid = Address.FaxRequired && ValidateString(Address.FaxNumber);
            BuildingInvalid = Address.BuildingRequired && ValidateString(Address.Building);
            EntranceInvalid = Address.EntranceRequired && ValidateString(Address.Entrance);
            ApartmentInvalid = Address.ApartmentRequired && ValidateString(Address.Apartment);

            // Company, VAT and registration flags count only for a company address. Every other
            // flag counts in all cases, and any single true flag blocks the save.
            return FirstNameInvalid || LastNameInvalid || EmailInvalid || (Address.IsCompany && (CompanyInvalid || VatNumberInvalid || RegistrationNumberInvalid)) ||
                   CountryInvalid || StateInvalid || CityInvalid || CountyInvalid || AddressInvalid || StreetNumberInvalid || PostalCodeInvalid ||
                   Address2Invalid || PhoneInvalid || FaxInvalid || BuildingInvalid || EntranceInvalid || ApartmentInvalid;
        }

        /// <summary>
        /// Returns true, meaning invalid, for blank input, for a value that does not match the
        /// pattern, or for one that ends with a dot.
        /// </summary>
        private static bool ValidateEmail(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            var validateEmailRegex = new Regex("^\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*\\z");

            return !validateEmailRegex.IsMatch(value) || value.EndsWith(".");
        }

        /// <summary>
        /// Returns true, meaning invalid, for null or whitespace. For any other value it returns
        /// the pattern's match result, which the callers also treat as invalid.
        /// </summary>
        private static bool ValidateString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            // A new Regex is built on each call, which happens on every keystroke through the text
            // handlers.
            var lettersRegex = new Regex("[/^[a-z ,.'-]+$/i]$");

            return lettersRegex.IsMatch(value);
        }

        /// <summary>
        /// Loads the states of one country. It replaces Address.AvailableStates and preselects the
        /// state whose text equals StateProvinceName, then returns a copy of the list for the
        /// picker. A non-OK status yields an empty list and leaves the available states untouched.
        /// </summary>
        private async Task<List<SelectListItem>> GetStatesByCountryIdAsync(int countryId)
        {
            var result = await countryApiService.GetStateProvincesByCountryId(countryId, true);
            if (result.code != HttpStatusCode.OK)
            {
                return new List<SelectListItem>();
            }

            var stateList = new List<SelectListItem>();
            result.response.ForEach(c => stateList.Add(new SelectListItem { Text = c.Name, Value = c.Id.ToString() }));

            Address.AvailableStates = new ObservableRangeCollection<SelectListItem>(stateList);

            // The state is preselected only on an exact, case-sensitive name match; otherwise the
            // previous selection stays. The field is written directly, so no change notification
            // is raised.
            if (Address.AvailableStates.FirstOrDefault(a => a.Text == Address.StateProvinceName) != null)
            {
                selectedState = Address.AvailableStates.FirstOrDefault(a => a.Text == Address.StateProvinceName) ??
                                Address.AvailableStates.FirstOrDefault();
            }

            return stateList.ToList();
        }

        /// <summary>
        /// Loads the cities of one state and replaces Address.AvailableCities. It preselects the
        /// city named Address.City, or else the first city, or null on an empty result. The
        /// selection is written to the field without notification.
        /// </summary>
        private async Task<List<SelectListItem>> GetCitiesByStateIdAsync(string stateId)
        {
            var result = await countryApiService.GetCitiesByStateProvinceIdAsync(stateId, true, true);
            if (result.code != HttpStatusCode.OK)
            {
                // A non-OK status returns null and leaves the available cities and the city
                // selection unchanged.
                return null;
            }

            var cityList = new List<SelectListItem>();
            result.response.ForEach(c => cityList.Add(new SelectListItem { Text = c.Name, Value = c.Id.ToString() }));

            Address.AvailableCities = new ObservableRangeCollection<SelectListItem>(cityList);

            selectedCity = Address.AvailableCities.FirstOrDefault(a => a.Text == Address.City) ??
                           Address.AvailableCities.FirstOrDefault();

            return cityList.ToList();
        }

        /// <summary>
        /// Loads the streets of one city. It replaces Address.AvailableStreets and sets the street
        /// selection through the property, so bindings are notified. A null CityId is sent as an
        /// empty string.
        /// </summary>
        private async Task<List<SelectListItem>> GetStreetsByCityIdAsync(string cityId)
        {
            var result = await countryApiService.GetStreetsByCityIdAsync(cityId, true, true);
            if (result.code != HttpStatusCode.OK)
            {
                return new List<SelectListItem>();
            }

            var availableStreets = new List<SelectListItem>();
            result.response.ForEach(s => availableStreets.Add(new SelectListItem { Text = s.Name, Value = s.Id.ToString() }));

            Address.AvailableStreets = new ObservableRangeCollection<SelectListItem>(availableStreets);

            // An exact text match with the current street line wins.
            var selectedStreet = Address.AvailableStreets.FirstOrDefault(s => s.Text == Address.Address1);

            // Without a match, a typed Address1 is kept as a Value "0" free-text item; with no
            // typed street the first catalog street is chosen, or null when the list is empty.
            if (selectedStreet == null)
            {
                if (!string.IsNullOrWhiteSpace(Address.Address1))
                {
                    selectedStreet = new SelectListItem
                    {
                        Text = Address.Address1,
                        Value = "0",
                    };
                }
                else
                {
                    selectedStreet = Address.AvailableStreets.FirstOrDefault();
                }
            }

            SelectedStreet = selectedStreet;
            return availableStreets.ToList();
        }

        /// <summary>
        /// Asks for the postal codes of one street and house number and returns the Number of the
        /// first result. It returns null when the list is empty, which then clears the postal code
        /// in the callers.
        /// </summary>
        private async Task<string> GetZipPostalCodeByStreetAsync(string streetId, string streetNumber)
        {
            var result = await countryApiService.GetZipPostalCodesByStreetAsync(streetId, streetNumber);
            // A null response makes FirstOrDefault throw; both callers wrap this call in a catch
            // that ignores such failures.
            return result.response.FirstOrDefault()?.Number;
        }
    }
}
