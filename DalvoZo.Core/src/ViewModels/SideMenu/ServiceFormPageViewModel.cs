/*
 * Drives a service-request form. InitializeAsync fetches a sheet definition from the service API,
 * maps it into ServiceSheet, appends an empty-valued "other" choice to the accessory and defect
 * lists, selects the first state and fills defaults for enabled options. Selecting a state loads
 * its cities in the background and selects the first city. The toggle commands flip enum choices
 * or list membership on ServiceSheet. SubmitPressedAsync checks every required field, raises the
 * matching Invalid flags, copies the state, city and date parts onto the sheet, then posts a
 * mapped DTO and pops the page. Every command dereferences ServiceSheet, so it needs a successful
 * fetch first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.ApiClient.Domain.Service;
using DalvoZo.Core.ApiClient.Dtos.Service;
using DalvoZo.Core.ApiClient.Services.Country;
using DalvoZo.Core.ApiClient.Services.Service;
using DalvoZo.Core.Models.Service;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.SideMenu
{
    public sealed class ServiceFormPageViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Used only to load the cities of the selected state.
        /// </summary>
        readonly ICountryApiService countryApiService;
        /// <summary>
        /// Used to fetch the sheet definition at start-up and to post the filled sheet on submit.
        /// </summary>
        readonly IServiceApiService serviceApiService;
        /// <summary>
        /// Stays null until FetchServiceModelAsync maps a successful response. It also stays null
        /// when the fetch fails and the page is popped.
        /// </summary>
        ServiceSheetModel serviceSheet;
        SelectListItem selectedState;
        SelectListItem selectedCity;
        /// <summary>
        /// Each flag backs a notifying property below. SubmitPressedAsync sets a flag to true when
        /// its field is required and empty or malformed.
        /// </summary>
        bool customerPaymentInvalid,
            customerNameInvalid,
            customerStateProvinceInvalid,
            customerCityInvalid,
            customerStreetInvalid,
            customerStreetNumberInvalid,
            customerPhoneNumberInvalid,
            customerEmailInvalid,
            functionalityInvalid,
            productFailingDateInvalid,
            manufacturerInvalid,
            modelInvalid,
            productAccesoryInvalid,
            productDefectivesInvalid,
            invoiceNumberInvalid,
            invoiceDateInvalid,
            invoiceValueInvalid,
            productDeliveryInvalid;

        #endregion Fields

        #region Constructors

        public ServiceFormPageViewModel(ICountryApiService countryApiService,
            IServiceApiService serviceApiService) : base(true)
        {
            this.countryApiService = countryApiService;
            this.serviceApiService = serviceApiService;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The private setter raises change notification, so the form rebinds when the fetched
        /// sheet replaces the null value.
        /// </summary>
        public ServiceSheetModel ServiceSheet
        {
            get => serviceSheet;
            private set
            {
                serviceSheet = value;
                OnPropertyChanged(nameof(ServiceSheet));
            }
        }

        /// <summary>
        /// The getter is null-safe and reads false while ServiceSheet or Payment is null. The
        /// setter maps true to WarrantyBased and false to CostBased, so setting it always leaves
        /// Payment non-null. The setter needs ServiceSheet to exist.
        /// </summary>
        public bool WarrantyBasedPaymentSelected
        {
            get => ServiceSheet?.Payment == ApiClient.Domain.Service.Payment.WarrantyBased;
            set
            {
                ServiceSheet.Payment = value ? ApiClient.Domain.Service.Payment.WarrantyBased : ApiClient.Domain.Service.Payment.CostBased;
                OnPropertyChanged(nameof(WarrantyBasedPaymentSelected));
            }
        }

        /// <summary>
        /// Same pattern as the payment choice: true maps to Working and false to NotWorking.
        /// </summary>
        public bool WorkingProductSelected
        {
            get => ServiceSheet?.ProductState == ProductState.Working;
            set
            {
                ServiceSheet.ProductState = value ? ProductState.Working : ProductState.NotWorking;
                OnPropertyChanged(nameof(WorkingProductSelected));
            }
        }

        /// <summary>
        /// Same pattern: true maps to Courier and false to Store.
        /// </summary>
        public bool CourierShippingSelected
        {
            get => ServiceSheet?.ProductDelivery == ProductDelivery.Courier;
            set
            {
                ServiceSheet.ProductDelivery = value ? ProductDelivery.Courier : ProductDelivery.Store;
                OnPropertyChanged(nameof(CourierShippingSelected));
            }
        }

        /// <summary>
        /// A Value of "0" is treated as the "nothing chosen" entry here and in SubmitPressedAsync.
        /// Null or "0" starts no city load, so the previous city list stays in place.
        /// </summary>
        public SelectListItem SelectedState
        {
            get => selectedState;
            set
            {
                selectedState = value;
                if (selectedState != null
                    && selectedState.Value != "0")
                {
                    // The load task is discarded, so the setter returns at once. AvailableCities
                    // and SelectedCity are replaced later on the main thread.
                    _ = Task.Run(async () => await GetCitiesByStateIdAsync(selectedState.Value));
                }

                OnPropertyChanged(nameof(SelectedState));
            }
        }

        /// <summary>
        /// GetCitiesByStateIdAsync overwrites this after each city reload. SubmitPressedAsync
        /// copies its Value into CustomerCity.
        /// </summary>
        public SelectListItem SelectedCity
        {
            get => selectedCity;
            set
            {
                selectedCity = value;
                OnPropertyChanged(nameof(SelectedCity));
            }
        }

        /// <summary>
        /// Each Invalid property pairs with its field so the view can show an error state for that
        /// field. SubmitPressedAsync sets each one when its field fails a check.
        /// </summary>
        public bool CustomerPaymentInvalid
        {
            get => customerPaymentInvalid;
            set
            {
                customerPaymentInvalid = value;
                OnPropertyChanged(nameof(CustomerPaymentInvalid));
            }
        }

        public bool CustomerNameInvalid
        {
            get => customerNameInvalid;
            set
            {
                customerNameInvalid = value;
                OnPropertyChanged(nameof(CustomerNameInvalid));
            }
        }

        public bool CustomerStateProvinceInvalid
        {
            get => customerStateProvinceInvalid;
            set
            {
                customerStateProvinceInvalid = value;
                OnPropertyChanged(nameof(CustomerStateProvinceInvalid));
            }
        }

        public bool CustomerCityInvalid
        {
            get => customerCityInvalid;
            set
            {
                customerCityInvalid = value;
                OnPropertyChanged(nameof(CustomerCityInvalid));
            }
        }

        public bool CustomerStreetInvalid
        {
            get => customerStreetInvalid;
            set
            {
                customerStreetInvalid = value;
                OnPropertyChanged(nameof(CustomerStreetInvalid));
            }
        }

        public bool CustomerStreetNumberInvalid
        {
            get => customerStreetNumberInvalid;
            set
            {
                customerStreetNumberInvalid = value;
                OnPropertyChanged(nameof(CustomerStreetNumberInvalid));
            }
        }

        public bool CustomerPhoneNumberInvalid
        {
            get => customerPhoneNumberInvalid;
            set
            {
                customerPhoneNumberInvalid = value;
                OnPropertyChanged(nameof(CustomerPhoneNumberInvalid));
            }
        }

        public bool CustomerEmailInvalid
        {
            get => customerEmailInvalid;
            set
            {
                customerEmailInvalid = value;
                OnPropertyChanged(nameof(CustomerEmailInvalid));
            }
        }

        public bool FunctionalityInvalid
        {
            get => functionalityInvalid;
            set
            {
                functionalityInvalid = value;
                OnPropertyChanged(nameof(FunctionalityInvalid));
            }
        }

        public bool ProductFailingDateInvalid
        {
            get => productFailingDateInvalid;
            set
            {
                productFailingDateInvalid = value;
                OnPropertyChanged(nameof(ProductFailingDateInvalid));
            }
        }

        public bool ManufacturerInvalid
        {
            get => manufacturerInvalid;
            set
            {
                manufacturerInvalid = value;
                OnPropertyChanged(nameof(ManufacturerInvalid));
            }
        }

        public bool ModelInvalid
        {
            get => modelInvalid;
            set
            {
                modelInvalid = value;
                OnPropertyChanged(nameof(ModelInvalid));
            }
        }

        public bool ProductAccesoryInvalid
        {
            get => productAccesoryInvalid;
            set
            {
                productAccesoryInvalid = value;
                OnPropertyChanged(nameof(ProductAccesoryInvalid));
            }
        }

        public bool ProductDefectivesInvalid
        {
            get => productDefectivesInvalid;
            set
            {
                productDefectivesInvalid = value;
                OnPropertyChanged(nameof(ProductDefectivesInvalid));
            }
        }

        public bool InvoiceNumberInvalid
        {
            get => invoiceNumberInvalid;
            set
            {
                invoiceNumberInvalid = value;
                OnPropertyChanged(nameof(InvoiceNumberInvalid));
            }
        }

        public bool InvoiceDateInvalid
        {
            get => invoiceDateInvalid;
            set
            {
                invoiceDateInvalid = value;
                OnPropertyChanged(nameof(InvoiceDateInvalid));
            }
        }

        public bool InvoiceValueInvalid
        {
            get => invoiceValueInvalid;
            set
            {
                invoiceValueInvalid = value;
                OnPropertyChanged(nameof(InvoiceValueInvalid));
            }
        }

        public bool ProductDeliveryInvalid
        {
            get => productDeliveryInvalid;
            set
            {
                productDeliveryInvalid = value;
                OnPropertyChanged(nameof(ProductDeliveryInvalid));
            }
        }

        #endregion Properties

        #region AsyncCommands

        /// <summary>
        /// Each read builds a new AsyncCommand, so a bound control holds whichever instance it
        /// read. The string parameter is interpreted by PaymentMethodPressedAsync.
        /// </summary>
        public IAsyncCommand<string> PaymentMethodCommand
            => new AsyncCommand<string>(PaymentMethodPressedAsync);

        public IAsyncCommand<string> ProductStateCommand
            => new AsyncCommand<string>(ProductStatePressedAsync);

        public IAsyncCommand<string> ProductDeliveryCommand
            => new AsyncCommand<string>(ProductDeliveryPressedAsync);

        /// <summary>
        /// The parameter is the tapped SelectListItem from AvailableProductAccessories, including
        /// the empty-valued "other" entry.
        /// </summary>
        public IAsyncCommand<SelectListItem> ProductAccesoryCommand
            => new AsyncCommand<SelectListItem>(ProductAccesoryPressedAsync);

        public IAsyncCommand<SelectListItem> ProductDefectiveCommand
            => new AsyncCommand<SelectListItem>(ProductDefectivePressedAsync);

        /// <summary>
        /// Validates the sheet and posts it.
        /// </summary>
        public IAsyncCommand SubmitCommand
            => new AsyncCommand(SubmitPressedAsync);

        #endregion AsyncCommands

        #region Overrides

        /// <summary>
        /// Base initialization and the sheet fetch run concurrently. IsBusy changes are queued onto
        /// the main thread because this method may run elsewhere. If either task throws, the await
        /// rethrows and the closing IsBusy update is skipped.
        /// </summary>
        public override async Task InitializeAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });

            await Task.WhenAll(new List<Task> {
                base.InitializeAsync(),
                FetchServiceModelAsync()
            });

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
        }

        #endregion Overrides

        #region Methods

        /// <summary>
        /// Null or blank input is ignored. "1" selects warranty-based payment and any other text
        /// selects cost-based; for example "2" gives CostBased. The method runs synchronously and
        /// returns a completed task only to fit AsyncCommand.
        /// </summary>
        Task PaymentMethodPressedAsync(string selectedOption)
        {
            if (string.IsNullOrWhiteSpace(selectedOption))
            {
                return Task.CompletedTask;
            }

            WarrantyBasedPaymentSelected = selectedOption == "1";
            return Task.CompletedTask;
        }

        /// <summary>
        /// "1" selects Working and any other non-blank text selects NotWorking. Blank input changes
        /// nothing.
        /// </summary>
        Task ProductStatePressedAsync(string selectedOption)
        {
            if (string.IsNullOrWhiteSpace(selectedOption))
            {
                return Task.CompletedTask;
            }

            WorkingProductSelected = selectedOption == "1";
            return Task.CompletedTask;
        }

        /// <summary>
        /// "1" selects Courier and any other non-blank text selects Store. Blank input changes
        /// nothing.
        /// </summary>
        Task ProductDeliveryPressedAsync(string selectedOption)
        {
            if (string.IsNullOrWhiteSpace(selectedOption))
            {
                return Task.CompletedTask;
            }

            CourierShippingSelected = selectedOption == "1";
            return Task.CompletedTask;
        }

        /// <summary>
        /// Toggles the item's Value in ProductAccessories and flips Selected on the first available
        /// item with the same Value. For example, tapping "X" once gives ["X"] with Selected true,
        /// and tapping it again removes it and clears Selected.
        /// </summary>
        Task ProductAccesoryPressedAsync(SelectListItem accesory)
        {
            if (accesory == null)
            {
                return Task.CompletedTask;
            }

            // An empty Value marks the "other" entry appended in FetchServiceModelAsync. It also
            // shows or hides the free-text field, and the empty string is still added or removed
            // below, which submit validation relies on.
            if (string.IsNullOrEmpty(accesory.Value))
            {
                ServiceSheet.ShowOtherProductAccessories = !ServiceSheet.ShowOtherProductAccessories;
            }

            if (ServiceSheet.ProductAccessories.Contains(accesory.Value))
            {
                ServiceSheet.ProductAccessories.Remove(accesory.Value);
            }
            else
            {
                ServiceSheet.ProductAccessories.Add(accesory.Value);
            }

            // The lookup matches by Value, not by reference. If no item matches, only the list
            // membership changes.
            var avAccesory = ServiceSheet.AvailableProductAccessories.FirstOrDefault(a => a.Value == accesory.Value);
            if (avAccesory != null)
            {
                avAccesory.Selected = !avAccesory.Selected;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Same toggling as for accessories, applied to ProductDefectives and
        /// AvailableProductDefectives. An empty Value also toggles ShowOtherProductDeffectives.
        /// </summary>
        Task ProductDefectivePressedAsync(SelectListItem defective)
        {
            if (defective == null)
            {
                return Task.CompletedTask;
            }

            if (string.IsNullOrEmpty(defective.Value))
            {
                ServiceSheet.ShowOtherProductDeffectives = !ServiceSheet.ShowOtherProductDeffectives;
            }

            if (ServiceSheet.ProductDefectives.Contains(defective.Value))
            {
                ServiceSheet.ProductDefectives.Remove(defective.Value);
            }
            else
            {
                ServiceSheet.ProductDefectives.Add(defective.Value);
            }

            var avDefective = ServiceSheet.AvailableProductDefectives.FirstOrDefault(d => d.Value == defective.Value);
            if (avDefective != null)
            {
                avDefective.Selected = !avDefective.Selected;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Every check runs, with no early exit, so all failing fields are flagged in one pass.
        /// hasValidationErrors decides at the end whether anything is sent.
        /// </summary>
        async Task SubmitPressedAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });
            var hasValidationErrors = false;

            if (string.IsNullOrEmpty(ServiceSheet.CustomerName)
                && ServiceSheet.CustomerNameRequired)
            {
                CustomerNameInvalid = true;
                hasValidationErrors = true;
            }

            // A state counts as missing when it is null or "0". When the check passes or is not
            // required, the selected Value is copied (null if none). On failure the sheet's
            // previous value is left in place.
            if (ServiceSheet.CustomerStateProvinceRequired
                    && (SelectedState == null || SelectedState.Value == "0"))
            {
                CustomerStateProvinceInvalid = true;
                hasValidationErrors = true;
            }
            else
            {
                ServiceSheet.CustomerStateProvince = SelectedState?.Value;
            }

            // The same rule and copy apply to the city selection.
            if (ServiceSheet.CustomerCityRequired
                && (SelectedCity == null || SelectedCity.Value == "0"))
            {
                CustomerCityInvalid = true;
                hasValidationErrors = true;
            }
            else
            {
                ServiceSheet.CustomerCity = SelectedCity?.Value;
            }

            if (ServiceSheet.CustomerStreetRequired
                && string.IsNullOrEmpty(ServiceSheet.CustomerStreet))
            {
                CustomerStreetInvalid = true;
                hasValidationErrors = true;
            }

            if (ServiceSheet.CustomerStreetNumberRequired
                && string.IsNullOrEmpty(ServiceSheet.CustomerStreetNumber))
            {
                CustomerStreetNumberInvalid = true;
                hasValidationErrors = true;
            }

            if (ServiceSheet.CustomerPhoneNumberRequired
                && string.IsNullOrEmpty(ServiceSheet.CustomerPhoneNumber))
            {
                CustomerPhoneNumberInvalid = true;
                hasValidationErrors = true;
            }

            // Payment is nullable, so null means no choice was ever made. The defaults in
            // FetchServiceModelAsync apply only when payment is enabled.
            if (ServiceSheet.PaymentRequired)
            {
                if (ServiceSheet.Payment == null)
                {
                    CustomerPaymentInvalid = true;
                    hasValidationErrors = true;
                }
            }

            // The pattern needs word characters before "@", optional separators from the set - + .
            // ', and a domain with at least one dot. \z anchors at the very end, so a trailing
            // newline fails.
            var emailRegex = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*\z");
            if (ServiceSheet.CustomerEmailRequired)
            {
                if (string.IsNullOrEmpty(ServiceSheet.CustomerEmail)
                    || (!emailRegex.IsMatch(ServiceSheet.CustomerEmail)
                        && !ServiceSheet.CustomerEmail.EndsWith(".")))
                {
                    CustomerEmailInvalid = true;
                    hasValidationErrors = true;
                }
            }

            if (ServiceSheet.ProductManufacturerRequired
                && string.IsNullOrEmpty(ServiceSheet.ProductManufacturer))
            {
                ManufacturerInvalid = true;
                hasValidationErrors = true;
            }

            if (ServiceSheet.ProductModelRequired
                && string.IsNullOrEmpty(ServiceSheet.ProductModel))
            {
                ModelInvalid = true;
                hasValidationErrors = true;
            }

            // This fails when no defect is chosen, or when the only entry is blank (the "other"
            // toggle) and the other-defects text is blank. For example, [""] with text "cracked"
            // passes, [""] with blank text fails, and ["A", ""] passes because Count is 2.
            if (ServiceSheet.ProductDefectivesRequired)
            {
                if (!ServiceSheet.ProductDefectives.Any()
                    || (ServiceSheet.ProductDefectives.Count == 1
                        && (ServiceSheet.ProductDefectives.Any(string.IsNullOrWhiteSpace)
                            && string.IsNullOrWhiteSpace(ServiceSheet.OtherProductDefectives))))
                {
                    ProductDefectivesInvalid = true;
                    hasValidationErrors = true;
                }
            }

            // The same rule applies to accessories and OtherProductAccessories.
            if (ServiceSheet.ProductAccessoriesRequired)
            {
                if (!ServiceSheet.ProductAccessories.Any()
                    || (ServiceSheet.ProductAccessories.Count == 1
                        && (ServiceSheet.ProductAccessories.Any(string.IsNullOrWhiteSpace)
                            && string.IsNullOrWhiteSpace(ServiceSheet.OtherProductAccessories))))
                {
                    ProductAccesoryInvalid = true;
                    hasValidationErrors = true;
                }
            }

            if (ServiceSheet.ProductDeliveryRequired)
            {
                if (ServiceSheet.ProductDelivery == null)
                {
                    ProductDeliveryInvalid = true;
                    hasValidationErrors = true;
                }
            }

            // The product-state choice reports through FunctionalityInvalid.
            if (ServiceSheet.ProductStateRequired)
            {
                if (ServiceSheet.ProductState == null)
                {
                    FunctionalityInvalid = true;
                    hasValidationErrors = true;
                }
            }

            if (ServiceSheet.InvoiceValueRequired
                && string.IsNullOrEmpty(ServiceSheet.InvoiceValue))
            {
                InvoiceValueInvalid = true;
                hasValidationErrors = true;
            }

            if (ServiceSheet.InvoiceNumberRequired
                && string.IsNullOrEmpty(ServiceSheet.InvoiceNumber))
            {
                InvoiceNumberInvalid = true;
                hasValidationErrors = true;
            }

            // A present failing date is split into its DateTime Day, Month and Year on the sheet,
            // even when other checks fail. A missing date is an error only when it is required.
            if (ServiceSheet.ProductFailingDate == null
                && ServiceSheet.ProductFailingDateRequired)
            {
                ProductFailingDateInvalid = true;
                hasValidationErrors = true;
            }
            else if (ServiceSheet.ProductFailingDate != null)
            {
                ServiceSheet.ProductFailingDay = ServiceSheet.ProductFailingDate.Value.Day;
                ServiceSheet.ProductFailingMonth = ServiceSheet.ProductFailingDate.Value.Month;
                ServiceSheet.ProductFailingYear = ServiceSheet.ProductFailingDate.Value.Year;
            }

            // The invoice date follows the same split-or-flag rule.
            if (ServiceSheet.InvoiceDate == null
                && ServiceSheet.InvoiceDateRequired)
            {
                InvoiceDateInvalid = true;
                hasValidationErrors = true;
            }
            else if (ServiceSheet.InvoiceDate != null)
            {
                ServiceSheet.InvoiceDay = ServiceSheet.InvoiceDate.Value.Day;
                ServiceSheet.InvoiceMonth = ServiceSheet.InvoiceDate.Value.Month;
                ServiceSheet.InvoiceYear = ServiceSheet.InvoiceDate.Value.Year;
            }

            // On any error nothing is sent and the page stays open. Values copied above remain on
            // the sheet.
            if (hasValidationErrors)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
                return;
            }

            // App.Mapper converts the sheet model into the request DTO.
            var dtoServiceSheet = App.Mapper.Map<ServiceSheetModelDto>(ServiceSheet);

            // Item1 of the returned tuple is the HTTP status that decides the toast message below.
            var response = await serviceApiService.CreateServiceSheetAsync(dtoServiceSheet);

            // Only HttpStatusCode.OK shows the success toast. The page is popped below whatever
            // the status.
            ToastNotificationService.ShortAlert((response.Item1 == HttpStatusCode.OK) ? "Tichet trimis" : "A apărut o eroare");

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });

            await MainPagesContainerPage.PopAsync(animated: true);
        }

        /// <summary>
        /// On a non-OK status this shows the generic error and pops the page, leaving ServiceSheet
        /// null.
        /// </summary>
        async Task FetchServiceModelAsync()
        {
            var (status, model) = await serviceApiService.GetServiceSheedAsync();

            if (status != HttpStatusCode.OK)
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                await MainPagesContainerPage.PopAsync(animated: true);
                return;
            }

            ServiceSheet = App.Mapper.Map<ServiceSheetModel>(model);

            // These empty-valued entries act as the "other" choices. The pressed handlers
            // recognise them by the empty Value.
            ServiceSheet.AvailableProductAccessories.Add(new SelectListItem { Text = "Alte accesorii", Value = string.Empty });
            ServiceSheet.AvailableProductDefectives.Add(new SelectListItem { Text = "Alte defecte", Value = string.Empty });

            // Assigning through the property starts the city load for the first state, unless that
            // state is "0" or the list is empty.
            SelectedState = ServiceSheet.AvailableStateProvinces.FirstOrDefault();

            // Each default is filled only when its option is enabled and still unset. Passing "1"
            // picks warranty payment, a working product and courier delivery.
            if (ServiceSheet.PaymentEnabled)
            {
                if (ServiceSheet.Payment == null)
                {
                    await PaymentMethodPressedAsync("1");
                }
            }

            if (ServiceSheet.ProductStateEnabled)
            {
                if (ServiceSheet.ProductState == null)
                {
                    await ProductStatePressedAsync("1");
                }
            }

            if (ServiceSheet.ProductFailingDateEnabled)
            {
                if (ServiceSheet.ProductFailingDate == null)
                {
                    // DateTime.Today gives the current date with the time set to midnight.
                    ServiceSheet.ProductFailingDate = DateTime.Today;
                }
            }

            if (ServiceSheet.ProductDeliveryEnabled)
            {
                if (ServiceSheet.ProductDelivery == null)
                {
                    await ProductDeliveryPressedAsync("1");
                }
            }
        }

        /// <summary>
        /// Called from the SelectedState setter through Task.Run. A non-OK status returns quietly
        /// and keeps the previous city list.
        /// </summary>
        async Task GetCitiesByStateIdAsync(string stateId)
        {
            var (status, cities) = await countryApiService.GetCitiesByStateProvinceIdAsync(stateId, true, true);

            if (status != HttpStatusCode.OK)
            {
                return;
            }

            // AvailableCities is bound to the view, so it is cleared and refilled on the main
            // thread. Each city's Id is stored as a string Value, and the first city (null if
            // none) becomes SelectedCity.
            Device.BeginInvokeOnMainThread(() =>
            {
                ServiceSheet.AvailableCities.Clear();

                cities.ToList().ForEach(c =>
                {
                    ServiceSheet.AvailableCities.Add(new SelectListItem { Text = c.Name, Value = c.Id.ToString() });
                });

                SelectedCity = ServiceSheet.AvailableCities.FirstOrDefault();
            });
        }

        #endregion Methods
    }
}
