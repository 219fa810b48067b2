/*
 * Runs a one-page checkout screen: it loads the checkout model from the server, lets the user pick
 * shipping and billing addresses, a pickup point or locker, a shipping method and a payment
 * method, then places the order. Each user choice first changes selection flags on the shared
 * CoreOpcModel, then calls one of four save methods (billing address, shipping address, shipping
 * method, payment method). Those methods post to checkoutApiService and copy the sections in the
 * answer, such as totals, address lists and method lists, back into the model. The PickupInStore
 * setter starts saves on the thread pool, so the save methods send most view changes to the main
 * thread. Full address lists are copied at load to feed the search filters. Nearly every handler
 * reads CoreOpcModel, so InitializeAsync must finish loading it before the commands are used.
 */
using AutoMapper;
using DalvoZo.Core.ApiClient.Domain.Tracking;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.ApiClient.Dtos.Oney;
using DalvoZo.Core.ApiClient.Services.Checkout;
using DalvoZo.Core.ApiClient.Services.Customer;
using DalvoZo.Core.ApiClient.Services.Oney;
using DalvoZo.Core.ApiClient.Services.Product;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.Services.Tracking;
using DalvoZo.Core.Views.Checkout;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Orders;
using DalvoZo.Core.Views.Payment;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;

namespace DalvoZo.Core.ViewModels.Checkout
{
    /// <summary>
    /// Holds all checkout state for one visit to the page. Handlers change CoreOpcModel in place,
    /// and the save methods then replace whole sections of it with the server's answer, so the
    /// view's data changes from both sides.
    /// </summary>
    public sealed class CheckoutPageViewModel : BaseViewModel
    {
        private readonly ICheckoutApiService checkoutApiService;
        private readonly ICustomerApiService customerApiService;
        private readonly IFacebookConversionsService facebookConversionsService;
        private readonly IOneyApiService oneyApiService;
        private readonly IProductApiService productApiService;

        /// <summary>
        /// Pixel size of the item images requested at load: 70 times the screen scaling factor,
        /// rounded by Convert.ToInt32. For example, 70 × 2.0 gives 140.
        /// </summary>
        private int ProductImageSize { get; }
        /// <summary>
        /// Keeps BillToDifferentAddress as it was before pickup was chosen. Pickup forces that flag
        /// to true, and switching back to delivery writes this value back.
        /// </summary>
        private bool crtUseDifferentBillingAddressStatus;
        private string shippingAddressSearchTerm;
        private string billingAddressSearchTerm;
        private CoreOnePageCheckoutModel coreOpcModel;
        private bool showInvalidBillingAddresses;
        /// <summary>
        /// Set by the first address added through the shipping address page. From then on, each
        /// further add first removes the last entry of the lists, so only one unsaved entry with
        /// Value "0" stays in them.
        /// </summary>
        private bool isNewShippingAddressInserted;
        /// <summary>
        /// Plays the same role for addresses added through the billing address page.
        /// SaveBillingAddressAsync also reads it to decide whether a save without a real billing id
        /// still goes out, and whether to take the shipping list from the answer.
        /// </summary>
        private bool isNewBillingAddressInserted;
        private bool showError;
        private string error;
        /// <summary>
        /// Last value read from the "response" entry of CoreOpcModel.CustomProperties; each save
        /// keeps the old value when that entry is missing.
        /// </summary>
        private decimal freeShippingTresholdProgress;
        private int shippingAddressListHeight;
        private int billingAddressListHeight;
        private bool pickupInStore;
        private bool showChooseLockerButton;
        private bool isVisibleDiscount;
        private bool isOneyInstallmentsVisible;
        /// <summary>
        /// Last payment method seen as selected. SavePaymentMethodAsync falls back to it when the
        /// current list has no selected entry, so toggling reward points still sends a method.
        /// </summary>
        CorePaymentMethodModel currentPaymentMethod;
        PublicPaymentModel oneyCheckoutPaymentModel;
        /// <summary>
        /// Full address lists taken at load, and replaced when a save brings a new shipping list.
        /// The search filters always start from these, and new addresses are appended here as well
        /// as to the visible lists.
        /// </summary>
        List<CoreSimpleDisplayAddress> availableShippingAddresses;
        List<CoreSimpleDisplayAddress> availableBillingAddresses;
        private string currency;
        private CurrencyPosition currencyPosition;

        /// <summary>
        /// Only stores the services and fixes the image size; no data is loaded until
        /// InitializeAsync runs.
        /// </summary>
        public CheckoutPageViewModel(ICheckoutApiService checkoutApiService, ICustomerApiService customerApiService, IFacebookConversionsService facebookConversionsService, IOneyApiService oneyApiService, IProductApiService productApiService) : base(true)
        {
            this.checkoutApiService = checkoutApiService;
            this.customerApiService = customerApiService;
            this.facebookConversionsService = facebookConversionsService;
            this.oneyApiService = oneyApiService;
            this.productApiService = productApiService;

            ProductImageSize = Convert.ToInt32(70 * Device.Info.ScalingFactor);
        }

        /// <summary>
        /// The search bar appears only once a list holds 5 or more addresses. These properties are
        /// computed, so FetchOnePageCheckoutModelAsync raises their change notices by hand after
        /// the model is loaded.
        /// </summary>
        public bool ShowShippingAddressFilterBar => CoreOpcModel != null && CoreOpcModel.ShippingAddress.AvailableAddresses.Count >= 5;
        public bool ShowBillingAddressFilterBar => CoreOpcModel != null && CoreOpcModel.BillingAddress.AvailableAddresses.Count >= 5;

        public string Currency
        {
            get => currency;
            set { currency = value; OnPropertyChanged(nameof(Currency)); }
        }

        public CurrencyPosition CurrencyPosition
        {
            get => currencyPosition;
            set { currencyPosition = value; OnPropertyChanged(nameof(CurrencyPosition)); }
        }

        public bool IsVisibleDiscount
        {
            get { return isVisibleDiscount; }
            set { isVisibleDiscount = value; OnPropertyChanged(nameof(IsVisibleDiscount)); }
        }

        public string ShippingAddressSearchTerm
        {
            get => shippingAddressSearchTerm;
            set { shippingAddressSearchTerm = value; OnPropertyChanged(nameof(ShippingAddressSearchTerm)); }
        }

        public string BillingAddressSearchTerm
        {
            get => billingAddressSearchTerm;
            set { billingAddressSearchTerm = value; OnPropertyChanged(nameof(BillingAddressSearchTerm)); }
        }

        /// <summary>
        /// Inverse of ShippingAddress.BillToDifferentAddress, and false while no model is loaded.
        /// The setter acts only when the requested value differs from the current one. With
        /// BillToDifferentAddress false, setting false passes the check (false == false), flips the
        /// flag to true and raises the change; setting false again then returns early.
        /// </summary>
        private bool BillToSameAddress
        {
            get => CoreOpcModel != null && !(CoreOpcModel.ShippingAddress?.BillToDifferentAddress ?? false);
            set
            {
                if (CoreOpcModel == null) return;
                if (CoreOpcModel.ShippingAddress.BillToDifferentAddress != value) return;
                CoreOpcModel.ShippingAddress.BillToDifferentAddress = !value;
                OnPropertyChanged(nameof(BillToSameAddress));
            }
        }

        /// <summary>
        /// Replaced only by a load. The save methods swap sections inside it, and the add handlers
        /// raise this property's change by hand so the view re-reads the model.
        /// </summary>
        public CoreOnePageCheckoutModel CoreOpcModel
        {
            get => coreOpcModel;
            private set { coreOpcModel = value; OnPropertyChanged(nameof(CoreOpcModel)); }
        }

        public bool ShowInvalidBillingAddresses
        {
            get => showInvalidBillingAddresses;
            set { showInvalidBillingAddresses = value; OnPropertyChanged(nameof(ShowInvalidBillingAddresses)); }
        }

        public bool ShowError
        {
            get => showError;
            set { showError = value; OnPropertyChanged(nameof(ShowError)); }
        }

        public string Error
        {
            get => error;
            set { error = value; OnPropertyChanged(nameof(Error)); }
        }

        public bool ShowChooseLockerButton
        {
            get => showChooseLockerButton;
            set { showChooseLockerButton = value; OnPropertyChanged(nameof(ShowChooseLockerButton)); }
        }

        public int ShippingAddressListHeight
        {
            get => shippingAddressListHeight;
            set { shippingAddressListHeight = value; OnPropertyChanged(nameof(ShippingAddressListHeight)); }
        }

        public int BillingAddressListHeight
        {
            get => billingAddressListHeight;
            set { billingAddressListHeight = value; OnPropertyChanged(nameof(BillingAddressListHeight)); }
        }

        private decimal FreeShippingTresholdProgress
        {
            get => freeShippingTresholdProgress;
            set { freeShippingTresholdProgress = value; OnPropertyChanged(nameof(FreeShippingTresholdProgress)); }
        }

        /// <summary>
        /// Switches between pickup and home delivery; CoreOpcModel must be loaded because the
        /// setter writes through it. The equality guard stops repeated taps, and a load that copies
        /// the same value, from saving again when nothing changed.
        /// </summary>
        public bool PickupInStore
        {
            get => pickupInStore;
            set
            {
                if (pickupInStore == value) return;
                pickupInStore = value;

                // The model flag is written first because SaveShippingMethodAsync reads it to
                // choose between the selected pickup point and the selected shipping method.
                CoreOpcModel.ShippingAddress.PickupInStoreSelected = pickupInStore;

                if (CoreOpcModel.ShippingAddress.PickupInStoreSelected)
                {
                    PickupPointModel hasPickupPointSelected = CoreOpcModel.ShippingAddress.AvailablePickupPoints.FirstOrDefault(p => p.IsSelected);
                    if (hasPickupPointSelected != null)
                    {
                        // This save is started on the thread pool and not awaited, so the setter
                        // returns at once. The save method sends its UI updates back to the main
                        // thread itself. No shipping address save runs here: it posts home delivery,
                        // and its answer would replace the pickup points, totals and locker button.
                        Task.Run(SaveShippingMethodAsync);
                    }
                }

                // Pickup always bills to a separate address. The previous choice is parked in
                // crtUseDifferentBillingAddressStatus and written back when delivery is chosen
                // again.
                if (pickupInStore)
                {
                    crtUseDifferentBillingAddressStatus = CoreOpcModel.ShippingAddress.BillToDifferentAddress;
                    CoreOpcModel.ShippingAddress.BillToDifferentAddress = true;
                }
                else
                {
                    CoreOpcModel.ShippingAddress.BillToDifferentAddress = crtUseDifferentBillingAddressStatus;
                    // Back to delivery: both saves start on the thread pool at the same time and
                    // are not awaited, so they can finish in either order. Each one sends its own
                    // view changes to the main thread.
                    Task.Run(SaveBillingAddressAsync);
                    Task.Run(SaveShippingAddressAsync);
                }

                // ShowChooseLockerButton is raised even though this setter does not change it, so
                // the view reads it again after the mode switch.
                OnPropertyChanged(nameof(PickupInStore));
                OnPropertyChanged(nameof(ShowChooseLockerButton));
            }
        }

        public bool IsOneyInstallmentsVisible
        {
            get => isOneyInstallmentsVisible;
            set { isOneyInstallmentsVisible = value; OnPropertyChanged(nameof(IsOneyInstallmentsVisible)); }
        }

        public PublicPaymentModel OneyCheckoutPaymentModel
        {
            get => oneyCheckoutPaymentModel;
            private set { oneyCheckoutPaymentModel = value; OnPropertyChanged(nameof(OneyCheckoutPaymentModel)); }
        }

        /// <summary>
        /// Each getter builds a new AsyncCommand, so every read of one of these properties returns
        /// a fresh command object.
        /// </summary>
        public IAsyncCommand BackCommand => new AsyncCommand(BackPressedAsync);
        public IAsyncCommand DeliverToAddressCommand => new AsyncCommand(DeliverToAddressPressedAsync);
        public IAsyncCommand PersonalPickupCommand => new AsyncCommand(PersonalPickupPressedAsync);
        public IAsyncCommand<CoreSimpleDisplayAddress> ShippingAddressCommand => new AsyncCommand<CoreSimpleDisplayAddress>(ShippingAddressPressedAsync);
        public IAsyncCommand NewShippingAddressCommand => new AsyncCommand(NewShippingAddressPressedAsync);
        public IAsyncCommand<PickupPointModel> PickupPointCommand => new AsyncCommand<PickupPointModel>(PickupPointPressedAsync);
        public IAsyncCommand ChooseLockerCommand => new AsyncCommand(ChooseLockerPressedAsync);
        public IAsyncCommand DifferentBillingAddressCommand => new AsyncCommand(DifferentBillingAddressPressedAsync);
        public IAsyncCommand<CoreSimpleDisplayAddress> BillingAddressCommand => new AsyncCommand<CoreSimpleDisplayAddress>(BillingAddressPressedAsync);
        public IAsyncCommand NewBillingAddressCommand => new AsyncCommand(NewBillingAddressPressedAsync);
        public IAsyncCommand<CoreShippingMethodModel> ShippingMethodCommand => new AsyncCommand<CoreShippingMethodModel>(ShippingMethodPressedAsync);
        public IAsyncCommand UseRewardPointsCommand => new AsyncCommand(UseRewardPointsPressedAsync);
        public IAsyncCommand<CorePaymentMethodModel> PaymentMethodCommand => new AsyncCommand<CorePaymentMethodModel>(PaymentMethodPressedAsync);
        public IAsyncCommand TermsAndConditionsToggleCommand => new AsyncCommand(TermsAndConditionsTogglePressedAsync);
        public IAsyncCommand PlaceOrderCommand => new AsyncCommand(PlaceOrderPressedAsync);
        public IAsyncCommand FilterShippingAddressesCommand => new AsyncCommand(FilterShippingAddressesAsync);
        public IAsyncCommand FilterBillingAddressesCommand => new AsyncCommand(FilterBillingAddressesAsync);

        /// <summary>
        /// Reads the two currency settings from secure storage first, one after the other. Base
        /// initialization, the InitiateCheckout tracking event and the checkout load then run
        /// concurrently, and the method ends when all three have finished.
        /// </summary>
        public override async Task InitializeAsync()
        {
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);

            // The position is stored as text. Convert.ToInt32 of a missing (null) value gives 0,
            // which becomes the CurrencyPosition with value 0.
            CurrencyPosition = (CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                facebookConversionsService.TrackEventAsync(ApiConversionsEventType.InitiateCheckout),
                FetchOnePageCheckoutModelAsync()
            });
        }

        /// <summary>
        /// Tells the main container that the cart may have changed before leaving the page;
        /// PlaceOrderPressedAsync does the same in its finally block.
        /// </summary>
        public override async Task BackPressedAsync()
        {
            MainPagesContainerPage.TriggerShoppingCartItemsModified();
            await base.BackPressedAsync();
        }

        /// <summary>
        /// Both delivery-mode handlers only set PickupInStore; all saving happens in its setter.
        /// </summary>
        private Task DeliverToAddressPressedAsync()
        {
            PickupInStore = false;
            return Task.CompletedTask;
        }

        private Task PersonalPickupPressedAsync()
        {
            PickupInStore = true;
            return Task.CompletedTask;
        }

        private Task FilterShippingAddressesAsync()
        {
            // The filter always starts from the full snapshot taken at load, so successive
            // searches do not narrow each other. An empty term, or none typed yet, matches every
            // address.
            CoreOpcModel.ShippingAddress.AvailableAddresses = new ObservableRangeCollection<CoreSimpleDisplayAddress>(availableShippingAddresses.Where(a => a.Text.Contains(ShippingAddressSearchTerm ?? string.Empty, StringComparison.OrdinalIgnoreCase)));
            // List height is 76 per row, capped at 300. Three addresses give 228; five would give
            // 380, which becomes 300.
            ShippingAddressListHeight = Math.Min(CoreOpcModel.ShippingAddress.AvailableAddresses.Count * 76, 300);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Selects one shipping address and saves it. The filtered list holds the same objects as
        /// the snapshot, but the selected one may be filtered out. So while a search term is set,
        /// the snapshot is searched as well and its selection is cleared, unless it is the tapped
        /// address.
        /// </summary>
        private async Task ShippingAddressPressedAsync(CoreSimpleDisplayAddress coreSimpleDisplayAddress)
        {
            if (coreSimpleDisplayAddress == null) return;

            var hasAddressSelected = CoreOpcModel.ShippingAddress.AvailableAddresses.FirstOrDefault(a => a.IsSelected);
            if (!string.IsNullOrWhiteSpace(ShippingAddressSearchTerm))
            {
                var currentSearchSelect = availableShippingAddresses.FirstOrDefault(a => a.IsSelected);
                if (currentSearchSelect != null)
                    if (currentSearchSelect.Value != coreSimpleDisplayAddress.Value)
                        currentSearchSelect.IsSelected = false;
            }

            // Tapping the address that is already selected returns before any save.
            if (hasAddressSelected != null)
            {
                if (hasAddressSelected.Value == coreSimpleDisplayAddress.Value) return;
                hasAddressSelected.IsSelected = false;
            }

            var select = CoreOpcModel.ShippingAddress.AvailableAddresses.FirstOrDefault(a => a.Value == coreSimpleDisplayAddress.Value);
            if (select != null)
                select.IsSelected = true;

            // IsBusy wraps the await, so the view stays busy while the answer rewrites the
            // shipping section, the methods and the totals.
            IsBusy = true;
            await SaveShippingAddressAsync();
            IsBusy = false;
        }

        /// <summary>
        /// The page receives the current shipping Address model and calls
        /// HandleShippingAddressAddAsync when it is done.
        /// </summary>
        private async Task NewShippingAddressPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new CreateEditAddressPage(CoreOpcModel.ShippingAddress.Address, HandleShippingAddressAddAsync));
        }

        /// <summary>
        /// Selects a pickup point by Id and saves it as the shipping method. For a locker point
        /// whose name already contains "locker", it then opens the locker chooser.
        /// </summary>
        private async Task PickupPointPressedAsync(PickupPointModel pickupPoint)
        {
            if (pickupPoint == null) return;

            var hasPickupPointSelected = CoreOpcModel.ShippingAddress.AvailablePickupPoints.FirstOrDefault(p => p.IsSelected);
            if (hasPickupPointSelected != null)
            {
                if (hasPickupPointSelected.Id == pickupPoint.Id) return;
                hasPickupPointSelected.IsSelected = false;
            }

            var lastSelect = CoreOpcModel.ShippingAddress.AvailablePickupPoints.FirstOrDefault(p => p.Id == pickupPoint.Id);
            if (lastSelect != null)
                lastSelect.IsSelected = true;

            // Both tests are case-insensitive substring checks. The description marks a locker
            // service, and isAlreadySelectedLocker is true when the name does not contain
            // "locker".
            var isLockerPickupPoint = pickupPoint.Description.Contains("locker", StringComparison.InvariantCultureIgnoreCase);
            var isAlreadySelectedLocker = !pickupPoint.Name.Contains("locker", StringComparison.InvariantCultureIgnoreCase);

            IsBusy = true;

            // The button shows for a locker point whose name lacks "locker". A description "Locker
            // delivery" with the name "Provider X" shows it; a name containing "locker" hides it,
            // and the chooser opens right after the save instead.
            ShowChooseLockerButton = PickupInStore
                                     && isLockerPickupPoint
                                     && isAlreadySelectedLocker;

            // The method is saved before the chooser is pushed, so the server already holds the
            // pickup choice when LockersPage opens.
            await SaveShippingMethodAsync();
            if (isLockerPickupPoint && !isAlreadySelectedLocker)
                await ChooseLockerPressedAsync();
            IsBusy = false;
        }

        /// <summary>
        /// Gathers the location used to open LockersPage. The address is the selected shipping one,
        /// or else the selected billing one. The country falls back to the first available country
        /// whose Value parses to a positive id, and state and city fall back to "0".
        /// </summary>
        private async Task ChooseLockerPressedAsync()
        {
            var address = CoreOpcModel.ShippingAddress.AvailableAddresses.FirstOrDefault(a => a.IsSelected)
                          ?? CoreOpcModel.BillingAddress.AvailableAddresses.FirstOrDefault(a => a.IsSelected);

            var countryId = CoreOpcModel.ShippingAddress.Address.AvailableCountries.FirstOrDefault(c => int.TryParse(c.Value, out var id) && id > 0)?.Value ?? "0";
            var stateProvinceId = "0";
            var cityId = "0";

            if (address != null)
            {
                // The display Value is parsed as the customer address id, and a non-numeric value
                // throws here. If the lookup does not return OK, the fallback ids above stay.
                var (codeResponse, response) = await customerApiService.GetCustomerAddressEditAsync(int.Parse(address.Value));
                if (codeResponse == HttpStatusCode.OK)
                {
                    countryId = response.Address.CountryId.HasValue ? response.Address.CountryId.Value.ToString() : 0.ToString();
                    stateProvinceId = response.Address.StateProvinceId.HasValue ? response.Address.StateProvinceId.Value.ToString() : 0.ToString();
                    cityId = response.Address.CityId.HasValue ? response.Address.CityId.Value.ToString() : 0.ToString();
                }
            }

            var selectedPickupPoint = CoreOpcModel.ShippingAddress.AvailablePickupPoints.FirstOrDefault(p => p.IsSelected);
            // Without a selected pickup point no page opens, even though the address lookup has
            // already run.
            if (selectedPickupPoint == null) return;
            // The current locker id is passed only when the selected point's name contains
            // "locker", parsed from PickupPointId. Otherwise, or when parsing fails, it is 0.
            var lockerSelectedId = selectedPickupPoint.Name.Contains("locker", StringComparison.InvariantCultureIgnoreCase) ? (int.TryParse(CoreOpcModel.ShippingAddress.PickupPointId, out var x) ? x : 0) : 0;
            await MainPagesContainerPage.PushAsync(new LockersPage(HandleLockerSelectAsync, countryId, stateProvinceId, cityId, lockerSelectedId));
        }

        /// <summary>
        /// Flips the billing mode and saves it, unless there is nothing to bill to: an empty
        /// shipping list for the same-address case, or no selected billing address for the separate
        /// case. On a null list ?.Any() yields null, which is not == false, so the save still runs.
        /// </summary>
        private async Task DifferentBillingAddressPressedAsync()
        {
            BillToSameAddress = !BillToSameAddress;

            if (BillToSameAddress)
            {
                if (CoreOpcModel.ShippingAddress.AvailableAddresses?.Any() == false)
                    return;
            }
            else
            {
                if (CoreOpcModel.BillingAddress.AvailableAddresses?.Any(a => a.IsSelected) == false)
                    return;
            }

            IsBusy = true;
            await SaveBillingAddressAsync();
            IsBusy = false;
        }

        /// <summary>
        /// Works like FilterShippingAddressesAsync, but on the billing snapshot and search term,
        /// with the same 76-per-row height capped at 300.
        /// </summary>
        private Task FilterBillingAddressesAsync()
        {
            CoreOpcModel.BillingAddress.AvailableAddresses = new ObservableRangeCollection<CoreSimpleDisplayAddress>(availableBillingAddresses.Where(a => a.Text.Contains(BillingAddressSearchTerm ?? string.Empty, StringComparison.OrdinalIgnoreCase)));
            BillingAddressListHeight = Math.Min(CoreOpcModel.BillingAddress.AvailableAddresses.Count * 76, 300);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Mirrors ShippingAddressPressedAsync for billing. The snapshot's selection is cleared
        /// while searching, a repeat tap does nothing, and the save goes through
        /// SaveBillingAddressAsync.
        /// </summary>
        private async Task BillingAddressPressedAsync(CoreSimpleDisplayAddress coreSimpleDisplayAddress)
        {
            if (coreSimpleDisplayAddress == null) return;

            var hasAddressSelected = CoreOpcModel.BillingAddress.AvailableAddresses.FirstOrDefault(a => a.IsSelected);
            if (!string.IsNullOrWhiteSpace(BillingAddressSearchTerm))
            {
                var currentSearchSelect = availableBillingAddresses.FirstOrDefault(a => a.IsSelected);
                if (currentSearchSelect != null)
                    if (currentSearchSelect.Value != coreSimpleDisplayAddress.Value)
                        currentSearchSelect.IsSelected = false;
            }

            if (hasAddressSelected != null)
            {
                if (hasAddressSelected.Value == coreSimpleDisplayAddress.Value) return;
                hasAddressSelected.IsSelected = false;
            }

            var select = CoreOpcModel.BillingAddress.AvailableAddresses.FirstOrDefault(a => a.Value == coreSimpleDisplayAddress.Value);
            if (select != null)
                select.IsSelected = true;

            IsBusy = true;
            await SaveBillingAddressAsync();
            IsBusy = false;
        }

        private async Task NewBillingAddressPressedAsync()
        {
            // Unlike the shipping page, this one gets a title text as its third argument; its
            // callback is HandleBillingAddressAddAsync.
            await MainPagesContainerPage.PushAsync(new CreateEditAddressPage(CoreOpcModel.BillingAddress.Address, HandleBillingAddressAddAsync, "Adresă nouă"));
        }

        /// <summary>
        /// A repeat tap is detected by Name, but the new selection is found by
        /// ShippingRateComputationMethodSystemName. If no entry matches that system name, the old
        /// selection is still cleared, and in delivery mode the save then reports that no method is
        /// selected.
        /// </summary>
        private async Task ShippingMethodPressedAsync(CoreShippingMethodModel coreShippingMethod)
        {
            if (coreShippingMethod == null) return;

            var hasSelectedMethod = CoreOpcModel.SelectShippingMethod.AvailableShippingMethods.FirstOrDefault(s => s.IsSelected);
            if (hasSelectedMethod != null)
            {
                if (hasSelectedMethod.Name == coreShippingMethod.Name) return;
                hasSelectedMethod.IsSelected = false;
            }

            var lastSelect = CoreOpcModel.SelectShippingMethod.AvailableShippingMethods.FirstOrDefault(m => m.ShippingRateComputationMethodSystemName == coreShippingMethod.ShippingRateComputationMethodSystemName);
            if (lastSelect != null)
                lastSelect.IsSelected = true;

            IsBusy = true;
            await SaveShippingMethodAsync();
            IsBusy = false;
        }

        /// <summary>
        /// Flips the flag locally and saves it with the selected or last remembered payment method.
        /// Nothing is sent when no method has ever been selected.
        /// </summary>
        private async Task UseRewardPointsPressedAsync()
        {
            IsBusy = true;
            CoreOpcModel.SelectPaymentMethod.UseRewardPoints = !CoreOpcModel.SelectPaymentMethod.UseRewardPoints;
            await SavePaymentMethodAsync();
            IsBusy = false;
        }

        /// <summary>
        /// Selects a payment method and saves it. For system names containing ".Oney" it then loads
        /// the installment plans and posts the selected plan, and shows the installments only when
        /// the load succeeded. Any other method hides them.
        /// </summary>
        private async Task PaymentMethodPressedAsync(CorePaymentMethodModel corePaymentMethod)
        {
            if (corePaymentMethod == null) return;

            var hasSelectedMethod = CoreOpcModel.SelectPaymentMethod.AvailablePaymentMethods.FirstOrDefault(a => a.IsSelected);
            if (hasSelectedMethod != null)
            {
                if (hasSelectedMethod.Name == corePaymentMethod.Name) return;
                hasSelectedMethod.IsSelected = false;
            }

            var selectedPaymentMet = CoreOpcModel.SelectPaymentMethod.AvailablePaymentMethods.FirstOrDefault(m => m.PaymentMethodSystemName == corePaymentMethod.PaymentMethodSystemName);
            if (selectedPaymentMet != null)
                selectedPaymentMet.IsSelected = true;

            IsBusy = true;
            await SavePaymentMethodAsync();

            // selectedPaymentMet is the object from the list as it was before the save. The save
            // may replace that list, but the system name read here stays the same.
            if (selectedPaymentMet != null)
            {
                if (selectedPaymentMet.PaymentMethodSystemName.Contains(".Oney"))
                {
                    var success = await GetOneyInstallmentsAsync();
                    await OneySaveSelectedInstallmentAsync();
                    IsOneyInstallmentsVisible = success;
                }
                else
                {
                    IsOneyInstallmentsVisible = false;
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// Only flips the local flag. PlaceOrderPressedAsync checks it, and it is not sent to the
        /// server here.
        /// </summary>
        private Task TermsAndConditionsTogglePressedAsync()
        {
            CoreOpcModel.TermsOfService = !CoreOpcModel.TermsOfService;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Checks the form locally, asks the server to confirm the order, then opens either the
        /// payment redirect page or the order placed page. Every return inside the try still runs
        /// the finally block, so IsBusy is cleared and the cart change is signalled in all cases.
        /// </summary>
        private async Task PlaceOrderPressedAsync()
        {
            IsBusy = true;
            try
            {
                var requiresPaymentRedirect = false;
                var orderPlaced = false;
                var orderId = 0;
                var errorMessage = "";

                // Each failed check appends one line ending in a newline, so several problems
                // appear together in one error.
                if (CoreOpcModel.ShippingAddress.BillToDifferentAddress)
                    if (!CoreOpcModel.BillingAddress.AvailableAddresses.Any(a => a.IsSelected))
                        errorMessage += "Adresă de facturare invalidă\n";

                if (!CoreOpcModel.ShippingAddress.PickupInStoreSelected)
                    if (!CoreOpcModel.ShippingAddress.AvailableAddresses.Any(a => a.IsSelected))
                        errorMessage += "Adresă de expediere invalidă\n";

                if (!CoreOpcModel.SelectPaymentMethod.AvailablePaymentMethods.Any(p => p.IsSelected))
                    errorMessage += "Metodă de facturare invalidă\n";

                // && binds tighter than ||, so this check fails in three cases: pickup chosen with
                // an empty PickupPointId, any PickupPointId equal to "0", or delivery with no
                // shipping method selected.
                if (CoreOpcModel.ShippingAddress.ShippingRequired)
                {
                    if (CoreOpcModel.ShippingAddress.PickupInStoreSelected
                        && string.IsNullOrEmpty(CoreOpcModel.ShippingAddress.PickupPointId) || CoreOpcModel.ShippingAddress.PickupPointId == "0"
                        || !CoreOpcModel.ShippingAddress.PickupInStoreSelected
                        && !CoreOpcModel.SelectShippingMethod.AvailableShippingMethods.Any(sm => sm.IsSelected))
                        errorMessage += "Metodă de expediere invalidă\n";
                }

                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    DisplayCheckoutError(errorMessage);
                    return;
                }

                // Terms are required only when the totals ask for them, and they are checked only
                // after the other problems have passed.
                if (CoreOpcModel.Confirm.Totals.TermsOfServiceOnOrderConfirmPage && !CoreOpcModel.TermsOfService)
                {
                    DisplayCheckoutError("Nu ați acceptat termenii și condițiile");
                    return;
                }

                // Order placed
                var (codeResponse, response) = await checkoutApiService.ConfirmOrderAsync();
                // OK means the order was not placed: the server returned the confirm step again,
                // and its warnings are shown. 204 means the order was placed, and 302 means it was
                // placed with a payment redirect. Any other status leaves orderPlaced false and
                // ends without a message.
                switch (codeResponse)
                {
                    case HttpStatusCode.OK:
                    {
                        if (response is NextStepResponse<CheckoutConfirmModelDto> nextStepResponse)
                            foreach (var warning in nextStepResponse.UpdateSectionModel.Model.Warnings)
                                ToastNotificationService.ShortAlert(warning);

                        break;
                    }
                    case HttpStatusCode.NoContent:
                    {
                        orderPlaced = true;
                        break;
                    }
                    case HttpStatusCode.Found:
                    {
                        orderPlaced = true;
                        requiresPaymentRedirect = true;
                        break;
                    }
                }
                if (!orderPlaced) return;

                // A failed completed-model request only shows a toast; the flow continues with
                // orderId 0.
                var (codeCheckoutComplete, checkoutCompletedModel) = await checkoutApiService.GetCheckoutCompletedModelAsync();
                if (codeCheckoutComplete == HttpStatusCode.OK)
                {
                    if (checkoutCompletedModel != null) orderId = checkoutCompletedModel.Model.OrderId;
                }
                else
                {
                    ToastNotificationService.ShortAlert("Eroare la plasarea comenzii");
                }

                // For a redirect, the server's HTML is fetched, and on a non-OK answer the user
                // stays on checkout. Otherwise checkout is popped before the payment page is
                // pushed with the order id and the cart subtotal.
                if (requiresPaymentRedirect)
                {
                    var (codeHandlePayment, htmlContent) = await checkoutApiService.CompleteRedirectionPaymentAsync();
                    if (codeHandlePayment != HttpStatusCode.OK) return;
                    await MainPagesContainerPage.PopAsync();
                    await MainPagesContainerPage.PushAsync(new RedirectForPaymentPage(htmlContent, orderId, CoreOpcModel.Confirm.Totals.SubtotalValue.DecimalValue, true));
                    return;
                }

                // A normal order does the same pop then push, with the home tab selected in
                // between.
                await MainPagesContainerPage.PopAsync();
                MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.Home;
                await MainPagesContainerPage.PushAsync(new OrderPlacedPage(orderId, CoreOpcModel.Confirm.Totals.SubtotalValue.DecimalValue));
            }
            catch
            {
                // Any exception in the flow ends in a single generic long toast.
                ToastNotificationService.LongAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                // Signals the cart change even when validation failed or nothing was placed.
                MainPagesContainerPage.TriggerShoppingCartItemsModified();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Loads the checkout model and prepares it for display, with the shimmer shown for the
        /// whole run. A non-OK answer leaves the page open with a toast, while a model that maps to
        /// null closes the page. Any exception is swallowed, so a failure partway leaves the model
        /// partly prepared with only the shimmer removed.
        /// </summary>
        private async Task FetchOnePageCheckoutModelAsync()
        {
            IsVisibleShimmer = true;
            try
            {
                var (resultCode, responseModel) = await checkoutApiService.GetCheckoutModelAsync(ProductImageSize);
                if (resultCode != HttpStatusCode.OK)
                {
                    ToastNotificationService.ShortAlert("Eroare la încărcarea paginii");
                    return;
                }

                CoreOpcModel = App.Mapper.Map<CoreOnePageCheckoutModel>(responseModel);
                if (CoreOpcModel == null)
                {
                    ToastNotificationService.ShortAlert("Eroare la încărcarea paginii");
                    await MainPagesContainerPage.PopAsync();
                    return;
                }

                // Addresses are cleaned before the snapshots are taken, so the filters search the
                // cleaned Text.
                CoreOpcModel.BillingAddress.AvailableAddresses = PrepareAddresses(CoreOpcModel.BillingAddress.AvailableAddresses);
                CoreOpcModel.ShippingAddress.AvailableAddresses = PrepareAddresses(CoreOpcModel.ShippingAddress.AvailableAddresses);
                availableShippingAddresses = CoreOpcModel.ShippingAddress.AvailableAddresses.ToList();
                availableBillingAddresses = CoreOpcModel.BillingAddress.AvailableAddresses.ToList();
                // Pickup points get their images from the product shipping methods. This call may
                // also hide the locker button, which is set again below.
                CoreOpcModel.ShippingAddress.AvailablePickupPoints = await PreparePickupPointsAsync(CoreOpcModel.ShippingAddress.AvailablePickupPoints);

                ShippingAddressListHeight = Math.Min(CoreOpcModel.ShippingAddress.AvailableAddresses.Count * 76, 300);
                BillingAddressListHeight = Math.Min(CoreOpcModel.BillingAddress.AvailableAddresses.Count * 76, 300);

                OnPropertyChanged(nameof(ShowShippingAddressFilterBar));
                OnPropertyChanged(nameof(ShowBillingAddressFilterBar));

                PreparePaymentMethods();
                PrepareShippingMethods();

                // Goes through the setter. When the server's flag is true, this starts a pickup
                // method save if a point is already selected, and forces billing to a separate
                // address. When it is false, the setter sees no change and does nothing.
                PickupInStore = CoreOpcModel.ShippingAddress.PickupInStoreSelected;
                // Overrides the value PreparePickupPointsAsync set: at load the button shows
                // whenever pickup is active.
                ShowChooseLockerButton = PickupInStore;

                var selectedPaymentMethod = CoreOpcModel.SelectPaymentMethod.AvailablePaymentMethods.FirstOrDefault(pm => pm.IsSelected);
                // Runs the same installment load and post as a manual choice of a ".Oney" method,
                // so a preselected one shows its plans at once.
                if (selectedPaymentMethod != null && selectedPaymentMethod.PaymentMethodSystemName.Contains(".Oney"))
                {
                    var success = await GetOneyInstallmentsAsync();
                    await OneySaveSelectedInstallmentAsync();
                    IsOneyInstallmentsVisible = success;
                }
                else
                {
                    IsOneyInstallmentsVisible = false;
                }

                // A zero total in either decimal format is shown as "Gratuit"; every save applies
                // the same rule to the totals it receives.
                CoreOpcModel.Confirm.Totals.OrderTotal = CoreOpcModel.Confirm.Totals.OrderTotal is "0.00 lei" or "0,00 lei" ? "Gratuit" : CoreOpcModel.Confirm.Totals.OrderTotal;

                // The discount row shows only for a negative discount value, such as -10.00; zero
                // or a missing value hides it.
                IsVisibleDiscount = CoreOpcModel.Confirm.Totals.DiscountValue != null && CoreOpcModel.Confirm.Totals.DiscountValue.DecimalValue < 0;

                // Each item is mapped to ShoppingCartItemModel only to read AttributeInfo, which
                // is split on "<br />" into one entry per attribute. "Color: red<br />Size: M"
                // gives two entries. An empty first part, as from an empty string, leaves the item
                // without attributes.
                for (var i = CoreOpcModel.Confirm.Items.Count - 1; i >= 0; i--)
                {
                    var item = App.Mapper.Map<ShoppingCartItemModel>(CoreOpcModel.Confirm.Items[i]);
                    if (item.AttributeInfo != null)
                    {
                        var atributesList = item.AttributeInfo.Split(new string[] { "<br />" }, StringSplitOptions.None).ToList();
                        if (atributesList.Count > 0 && !string.IsNullOrEmpty(atributesList[0]))
                        {
                            CoreOpcModel.Confirm.Items[i].Attributes = new ObservableRangeCollection<Models.SpecificationAtributes.SelectListItem>();
                            foreach (var attribute in atributesList)
                            {
                                CoreOpcModel.Confirm.Items[i].Attributes.Add(new Models.SpecificationAtributes.SelectListItem { Text = attribute });
                            }

                            CoreOpcModel.Confirm.Items[i].HasAttributes = true;
                        }
                    }
                }

                // A billing save runs at load when a billing address is selected, or when billing
                // follows shipping and a shipping address is selected. Its answer then refreshes
                // the totals and payment methods.
                var hasSaveBillAddress = CoreOpcModel.BillingAddress.AvailableAddresses.Any(a => a.IsSelected) 
                                      || (!CoreOpcModel.ShippingAddress.BillToDifferentAddress 
                                      && CoreOpcModel.ShippingAddress.AvailableAddresses.Any(a => a.IsSelected));

                if (hasSaveBillAddress)
                    await SaveBillingAddressAsync();
            }
            catch
            {
                // ignored
            }
            finally
            {
                IsVisibleShimmer = false;
            }
        }

        /// <summary>
        /// Builds the display text for an address entered on the address page, in the same
        /// "name,details" shape that PrepareAddresses splits. Only enabled, non-empty parts are
        /// used, in this order: state, city, street, number, postal code, phone.
        /// </summary>
        private static string PrepareAddressText(CoreAddressModel address)
        {
            string text;
            var addressComponents = new List<string>();

            if (address.StateProvinceEnabled && address.StateProvinceId is > 0)
            {
                addressComponents.Add(address.StateProvinceName);
            }

            if (address.CityEnabled && !string.IsNullOrEmpty(address.City))
            {
                addressComponents.Add(address.City);
            }

            if (address.StreetAddressEnabled && !string.IsNullOrEmpty(address.Address1))
            {
                addressComponents.Add(address.Address1);
            }

            if (address.StreetNumberEnabled && !string.IsNullOrEmpty(address.StreetNumber))
            {
                addressComponents.Add(address.StreetNumber);
            }

            if (address.ZipPostalCodeEnabled && !string.IsNullOrEmpty(address.ZipPostalCode))
            {
                addressComponents.Add(address.ZipPostalCode);
            }

            if (address.PhoneEnabled && !string.IsNullOrEmpty(address.PhoneNumber))
            {
                addressComponents.Add(address.PhoneNumber);
            }

            addressComponents.RemoveAll(string.IsNullOrWhiteSpace);

            // The first separator has no space, to suit the callers' Split(',', 2). First name
            // "A", last name "B" and parts "State", "City" give "A B,State, City", which splits
            // into "A B" and "State, City". With no parts, the text ends in a comma and the
            // address part is empty.
            if (string.IsNullOrWhiteSpace(address.Company))
            {
                // name
                text = address.FirstName + " " + address.LastName + "," + string.Join(", ", addressComponents);
            }
            else
            {
                // company
                text = address.Company + "," + string.Join(", ", addressComponents);
            }

            return text;
        }

        /// <summary>
        /// Removes "&lt;br /&gt;" from each server text and splits it at the first comma into Name
        /// and Address. The items are changed in place and the same collection is returned. A text
        /// with no comma makes index [1] throw IndexOutOfRangeException.
        /// </summary>
        private static ObservableRangeCollection<CoreSimpleDisplayAddress> PrepareAddresses(ObservableRangeCollection<CoreSimpleDisplayAddress> addresses)
        {
            foreach (var coreSimpleDisplayAddress in addresses)
            {
                coreSimpleDisplayAddress.Text = coreSimpleDisplayAddress.Text.Replace("<br />", "");
                coreSimpleDisplayAddress.Name = coreSimpleDisplayAddress.Text.Split(',')[0];
                coreSimpleDisplayAddress.Address = coreSimpleDisplayAddress.Text.Split(',', 2)[1];
            }

            return addresses;
        }

        /// <summary>
        /// Sets each pickup point's ImageUrl from the product shipping methods fetched with
        /// argument 0, keeping only those marked IsPickupPoint. A match on both display name and
        /// provider wins; otherwise the first method of the same provider is used, and with no
        /// match the URL becomes null.
        /// </summary>
        private async Task<ObservableRangeCollection<PickupPointModel>> PreparePickupPointsAsync(ObservableRangeCollection<PickupPointModel> pickupPoints)
        {
            var (_, response) = await productApiService.GetProductShippingMethodsAsync(0);
            var productShippingMethods = response.Where(si => si.IsPickupPoint).ToList();

            foreach (var pickupPoint in pickupPoints)
            {
                var sshippingMet = productShippingMethods.FirstOrDefault(si => si.DisplayName == pickupPoint.Name && si.ShippingMethodSystemName == pickupPoint.ProviderSystemName) ?? productShippingMethods.FirstOrDefault(si => si.ShippingMethodSystemName == pickupPoint.ProviderSystemName);
                pickupPoint.ImageUrl = sshippingMet?.PictureUrl;
            }

            // With no point selected the locker button is hidden, and a selected point leaves it
            // unchanged. All() on an empty list is true, so an empty list also hides it.
            if (pickupPoints.All(pickupPoint => !pickupPoint.IsSelected))
                ShowChooseLockerButton = false;
            return pickupPoints;
        }

        /// <summary>
        /// Picks a logo resource from the rate computation system name by substring, testing five
        /// carrier names in order. The first match wins, and a method with no match keeps its
        /// existing ImageRoute. It works on the list already in the model, so it must run after
        /// each replacement of SelectShippingMethod.
        /// </summary>
        private void PrepareShippingMethods()
        {
            foreach (var shippingMethod in CoreOpcModel.SelectShippingMethod.AvailableShippingMethods)
            {
                if (shippingMethod.ShippingRateComputationMethodSystemName.Contains("Cargus", StringComparison.CurrentCultureIgnoreCase))
                {
                    shippingMethod.ImageRoute = "LogoCargus";
                }
                else if (shippingMethod.ShippingRateComputationMethodSystemName.Contains("Sameday", StringComparison.InvariantCultureIgnoreCase))
                {
                    shippingMethod.ImageRoute = "LogoSameday";
                }
                else if (shippingMethod.ShippingRateComputationMethodSystemName.Contains("DPD", StringComparison.InvariantCultureIgnoreCase))
                {
                    shippingMethod.ImageRoute = "LogoDpd";
                }
                else if (shippingMethod.ShippingRateComputationMethodSystemName.Contains("Fan", StringComparison.InvariantCultureIgnoreCase))
                {
                    shippingMethod.ImageRoute = "LogoFan";
                }
                else if (shippingMethod.ShippingRateComputationMethodSystemName.Contains("Gls", StringComparison.InvariantCultureIgnoreCase))
                {
                    shippingMethod.ImageRoute = "LogoGls";
                }
            }
        }

        /// <summary>
        /// Sets the card logo on methods whose system name contains the matched text, then wraps
        /// the list in a new collection so the view gets a fresh object. Every replacement of
        /// SelectPaymentMethod in this class is followed by a call here.
        /// </summary>
        private void PreparePaymentMethods()
        {
            var availablePaymentMethods = CoreOpcModel.SelectPaymentMethod.AvailablePaymentMethods.ToList();
            foreach (var paymentMethod in availablePaymentMethods.Where(paymentMethod => paymentMethod.PaymentMethodSystemName.Contains("MobilPay", StringComparison.InvariantCultureIgnoreCase)))
            {
                paymentMethod.LogoUrl = "CardLogoPayment";
            }

            CoreOpcModel.SelectPaymentMethod.AvailablePaymentMethods = new ObservableRangeCollection<CorePaymentMethodModel>(availablePaymentMethods);
        }

        /// <summary>
        /// Loads the installment plans once and builds the model shown in the view, returning true
        /// when plans are available. Nothing in this class sets OneyCheckoutPaymentModel back to
        /// null, so later calls reuse the first result.
        /// </summary>
        private async Task<bool> GetOneyInstallmentsAsync()
        {
            // if already fetched for this payment use same data
            if (OneyCheckoutPaymentModel != null)
                return true;

            var (codeResponse, oneyInstallmentsDto) = await oneyApiService.GetCheckoutInstallmentsAsync();
            // On failure, the installments are hidden and a generic toast is shown; the callers
            // also set visibility from the returned false.
            if (codeResponse != HttpStatusCode.OK || oneyInstallmentsDto == null)
            {
                IsOneyInstallmentsVisible = false;
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                return false;
            }

            // Each plan becomes an InstalmentModel whose values and total get a " lei" suffix. The
            // plan whose Id equals SelectedInstallmentId starts out selected.
            OneyCheckoutPaymentModel = new PublicPaymentModel
            {
                Installments = oneyInstallmentsDto.Installments.Select(oid => new InstalmentModel
                {
                    Id = oid.Id,
                    IsSelected = oneyInstallmentsDto.SelectedInstallmentId == oid.Id,
                    InstallmentValues = oid.InstallmentValues.Select(iv => iv + " lei").ToList(),
                    TotalCost = $"{oid.TotalCost} lei"
                }).ToList(),
                SelectedInstallmentId = oneyInstallmentsDto.SelectedInstallmentId
            };

            return true;
        }

        /// <summary>
        /// Adds a billing address entered on the address page to both billing lists as the selected
        /// entry with Value "0", then saves it.
        /// </summary>
        private async Task AddNewBillingAddressAsync(CoreAddressModel addressModel)
        {
            // Only one unsaved billing address is kept: a second add first drops the last entry of
            // each list, where the earlier one was appended.
            if (isNewBillingAddressInserted)
            {
                CoreOpcModel.BillingAddress.AvailableAddresses.Remove(CoreOpcModel.BillingAddress.AvailableAddresses.LastOrDefault());
                availableBillingAddresses.Remove(availableBillingAddresses.LastOrDefault());
            }
            else
                isNewBillingAddressInserted = true;

            // The previous selection is cleared so the new entry is the only selected one.
            var currentBillingSelect = CoreOpcModel.BillingAddress.AvailableAddresses.FirstOrDefault(a => a.IsSelected);
            if (currentBillingSelect != null)
                currentBillingSelect.IsSelected = false;

            var text = PrepareAddressText(addressModel);
            var insertedAddress = new CoreSimpleDisplayAddress
            {
                IsSelected = true,
                Value = "0",
                Text = text,
                Address = text.Split(',', 2)[1],
                Name = text.Split(',', 2)[0]
            };
            // BeginInvokeOnMainThread queues the change to the visible list and does not wait for
            // it, while the snapshot below is updated at once.
            Device.BeginInvokeOnMainThread(() =>
            {
                CoreOpcModel.BillingAddress.AvailableAddresses.Add(insertedAddress);
                // The new billing address is offered as a shipping address once it is saved (see
                // SaveBillingAddressAsync).
                BillingAddressListHeight = Math.Min(CoreOpcModel.BillingAddress.AvailableAddresses.Count * 76, 300);
                OnPropertyChanged(nameof(CoreOpcModel));
            });

            availableBillingAddresses.Add(insertedAddress);

            await SaveBillingAddressAsync();
        }

        /// <summary>
        /// Posts the billing choice and copies the answer back into the model. The id sent is the
        /// selected entry's Value, or "0" when none is selected. Billing carries
        /// CoreOpcModel.BillingAddress.Address, the same object handed to the billing address page.
        /// </summary>
        private async Task SaveBillingAddressAsync()
        {
            var selectedAddressModel = CoreOpcModel.BillingAddress.AvailableAddresses.FirstOrDefault(a => a.IsSelected);
            // With a separate billing address, a save without a real selected id (none, or "0") is
            // skipped unless an address was added on this screen. For example, separate billing
            // with nothing selected and nothing added returns before the request.
            if (CoreOpcModel.ShippingAddress.BillToDifferentAddress)
                if (selectedAddressModel == null // prevents from cleaning belling address id
                    || selectedAddressModel.Value == "0")
                    if (!isNewBillingAddressInserted)
                        return;

            var (codeResponse, response) = await checkoutApiService.SaveBillingAddressAsync(new BaseModelDtoRequest<CoreSaveBillingModelDto>
            {
                Model = new CoreSaveBillingModelDto
                {
                    Billing = App.Mapper.Map<CoreAddressDto>(CoreOpcModel.BillingAddress.Address),
                    BillToDifferentAddress = CoreOpcModel.ShippingAddress.BillToDifferentAddress,
                    ShippingRequired = CoreOpcModel.ShippingAddress.ShippingRequired,
                    PickupInStoreSelected = CoreOpcModel.ShippingAddress.PickupInStoreSelected
                },
                Form = new Dictionary<string, string>
                {
                    {"billing_address_id", selectedAddressModel?.Value ?? "0"},
                }
            });

            // Errors go through the main thread because this method can run on the thread pool
            // when started by the PickupInStore setter.
            if (codeResponse != HttpStatusCode.OK)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ToastNotificationService.LongAlert("Eroare la salvarea adresei de facturare");
                });

                return;
            }

            // A rejected address replaces the whole billing section with the server's version and
            // returns before the totals are touched.
            if (response.WrongBillingAddress)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ToastNotificationService.LongAlert("Adresă de facturare greșită");
                    CoreOpcModel.BillingAddress = App.Mapper.Map<CoreCheckoutBillingAddressModel>(response.UpdateSectionModel.Model.BillingAddress);
                });

                return;
            }

            var orderTotalsModel = App.Mapper.Map<CoreOrderTotalsModel>(response.UpdateSectionModel.Model.Confirm.Totals);
            orderTotalsModel.OrderTotal = orderTotalsModel.OrderTotal is "0.00 lei" or "0,00 lei" ? "Gratuit" : orderTotalsModel.OrderTotal;

            // All model updates run in one awaited main-thread call, so callers that await this
            // method see them already applied.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                CoreOpcModel.Confirm.Totals = orderTotalsModel;
                IsVisibleDiscount = CoreOpcModel.Confirm.Totals.DiscountValue != null && CoreOpcModel.Confirm.Totals.DiscountValue.DecimalValue < 0;

                // The progress is read from the loaded model's CustomProperties, not from this
                // answer; without a "response" entry the old value stays.
                FreeShippingTresholdProgress = CoreOpcModel.CustomProperties.TryGetValue("response", out var value) ? ((JsonElement)value).GetDecimal() : FreeShippingTresholdProgress;

                // In pickup mode, the shipping section may be rebuilt from the answer. After that,
                // pickup and separate billing are both forced to true, whatever the answer held.
                if (CoreOpcModel.ShippingAddress.PickupInStoreSelected)
                {
                    if (response.UpdateSectionModel.Model.ShippingAddress != null)
                    {
                        // When the user arrives at checkout without an address but selects pickup from store
                        // we need to refresh the address list since the save billing address action does not return the available shipping addresses

                        CoreOpcModel.ShippingAddress = App.Mapper.Map<CoreCheckoutShippingAddressModel>(response.UpdateSectionModel.Model.ShippingAddress);
                        CoreOpcModel.ShippingAddress.AvailableAddresses = PrepareAddresses(CoreOpcModel.ShippingAddress.AvailableAddresses);
                        availableShippingAddresses = CoreOpcModel.ShippingAddress.AvailableAddresses.ToList();
                        CoreOpcModel.ShippingAddress.AvailablePickupPoints = await PreparePickupPointsAsync(CoreOpcModel.ShippingAddress.AvailablePickupPoints);

                        if (CoreOpcModel.ShippingAddress.PickupInStoreSelected
                            && !CoreOpcModel.ShippingAddress.BillToDifferentAddress)
                        {
                            CoreOpcModel.ShippingAddress.BillToDifferentAddress = true;
                        }
                    }

                    CoreOpcModel.ShippingAddress.PickupInStoreSelected = true;
                    CoreOpcModel.ShippingAddress.BillToDifferentAddress = true;
                }
                else if (isNewBillingAddressInserted && response.UpdateSectionModel.Model.ShippingAddress != null)
                {
                    // A billing address added on this screen is offered as a shipping address: the
                    // shipping list is taken from the answer, which holds it under its saved id.
                    CoreOpcModel.ShippingAddress.AvailableAddresses = PrepareAddresses(App.Mapper.Map<CoreCheckoutShippingAddressModel>(response.UpdateSectionModel.Model.ShippingAddress).AvailableAddresses);
                    availableShippingAddresses = CoreOpcModel.ShippingAddress.AvailableAddresses.ToList();
                    ShippingAddressListHeight = Math.Min(CoreOpcModel.ShippingAddress.AvailableAddresses.Count * 76, 300);
                }

                // Payment methods are replaced only when the answer has them, but their logos are
                // set again in either case.
                if (response.UpdateSectionModel.Model.SelectPaymentMethod != null)
                    CoreOpcModel.SelectPaymentMethod = App.Mapper.Map<CoreSelectPaymentMethodModel>(response.UpdateSectionModel.Model.SelectPaymentMethod);

                // Methods were cleared (BillToSameAddress TRUE => BillAdress = Shipping address)
                PreparePaymentMethods();
            });
        }

        /// <summary>
        /// Posts the selected shipping address id, which is null when none is selected, with
        /// PickupInStore sent as "False". On the main thread it then rebuilds the shipping section,
        /// the shipping methods and the payment methods from the answer, and applies the totals
        /// last.
        /// </summary>
        private async Task SaveShippingAddressAsync()
        {
            var (codeResponse, response) = await checkoutApiService.SaveShippingAddressAsync(new BaseModelDtoRequest<CoreSaveShippingModelDto>
            {
                Model = new CoreSaveShippingModelDto
                {
                    NewAddress = App.Mapper.Map<CoreAddressDto>(CoreOpcModel.ShippingAddress.Address)
                },
                Form = new Dictionary<string, string>
                {
                    {"shipping_address_id", CoreOpcModel.ShippingAddress.AvailableAddresses.FirstOrDefault(a => a.IsSelected)?.Value},
                    {"PickupInStore", false.ToString()}
                }
            });

            if (codeResponse != HttpStatusCode.OK)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ToastNotificationService.LongAlert("Eroare la salvarea adresei de expediere");
                });

                return;
            }

            // A null answer with OK status ends here without changes.
            if (response == null) return;

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                FreeShippingTresholdProgress = CoreOpcModel.CustomProperties.TryGetValue("response", out var value) ? ((JsonElement)value).GetDecimal() : FreeShippingTresholdProgress;

                // The section is mapped twice: once as the new ShippingAddress, and once for the
                // list that PrepareAddresses cleans. The snapshot follows the cleaned list so
                // later searches see it.
                if (response.UpdateSectionModel.Model.ShippingAddress != null)
                {
                    CoreOpcModel.ShippingAddress = App.Mapper.Map<CoreCheckoutShippingAddressModel>(response.UpdateSectionModel.Model.ShippingAddress);
                    CoreOpcModel.ShippingAddress.AvailableAddresses = PrepareAddresses(App.Mapper.Map<CoreCheckoutShippingAddressModel>(response.UpdateSectionModel.Model.ShippingAddress).AvailableAddresses);
                    availableShippingAddresses = CoreOpcModel.ShippingAddress.AvailableAddresses.ToList();
                    CoreOpcModel.ShippingAddress.AvailablePickupPoints = await PreparePickupPointsAsync(CoreOpcModel.ShippingAddress.AvailablePickupPoints);
                }

                if (response.UpdateSectionModel.Model.SelectShippingMethod != null)
                {
                    CoreOpcModel.SelectShippingMethod = App.Mapper.Map<CoreSelectShippingMethodModel>(response.UpdateSectionModel.Model.SelectShippingMethod);
                    PrepareShippingMethods();
                }

                if (response.UpdateSectionModel.Model.SelectPaymentMethod != null)
                {
                    CoreOpcModel.SelectPaymentMethod = App.Mapper.Map<CoreSelectPaymentMethodModel>(response.UpdateSectionModel.Model.SelectPaymentMethod);
                    PreparePaymentMethods();
                }
            });

            // Totals are applied last and only when present, queued to the main thread without
            // waiting.
            if (response.UpdateSectionModel.Model?.Confirm?.Totals == null) return;
            var orderTotalsModel = App.Mapper.Map<CoreOrderTotalsModel>(response.UpdateSectionModel.Model.Confirm.Totals);
            orderTotalsModel.OrderTotal = orderTotalsModel.OrderTotal is "0.00 lei" or "0,00 lei" ? "Gratuit" : orderTotalsModel.OrderTotal;
            Device.BeginInvokeOnMainThread(() =>
            {
                CoreOpcModel.Confirm.Totals = orderTotalsModel;
                IsVisibleDiscount = CoreOpcModel.Confirm.Totals.DiscountValue != null && CoreOpcModel.Confirm.Totals.DiscountValue.DecimalValue < 0;
            });
        }

        /// <summary>
        /// Saves either the selected pickup point or the selected delivery method, as chosen by
        /// PickupInStoreSelected, and applies the totals and payment methods from the answer.
        /// Without a selection it shows a toast and sends nothing.
        /// </summary>
        private async Task SaveShippingMethodAsync()
        {
            var form = new Dictionary<string, string>
            {
                {"PickupInStore", CoreOpcModel.ShippingAddress.PickupInStoreSelected.ToString()}
            };

            string saveSelectedValue;
            if (CoreOpcModel.ShippingAddress.PickupInStoreSelected)
            {
                var selectedPickupPoint = CoreOpcModel.ShippingAddress.AvailablePickupPoints.FirstOrDefault(p => p.IsSelected);
                if (selectedPickupPoint == null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ToastNotificationService.ShortAlert("Punct de ridicare neselectat");
                    });
                    return;
                }

                // The two fields use opposite orders: Id "12" with provider "P" gives "12___P" in
                // the form and "P___12" as the saved value.
                form.Add("pickup-points-id", selectedPickupPoint.Id + "___" + selectedPickupPoint.ProviderSystemName);

                // providerSystemName  +  ___  + pickupPointId
                saveSelectedValue = selectedPickupPoint.ProviderSystemName + "___" + selectedPickupPoint.Id;
            }
            else
            {
                var selectedShippingMethod = CoreOpcModel.SelectShippingMethod.AvailableShippingMethods.FirstOrDefault(m => m.IsSelected);
                if (selectedShippingMethod == null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ToastNotificationService.LongAlert("Metodă de expediere neselectată");
                    });
                    return;
                }

                // For delivery, the value is the name first, then the rate computation system
                // name, for example "Standard___X".
                saveSelectedValue = selectedShippingMethod.Name + "___" + selectedShippingMethod.ShippingRateComputationMethodSystemName;
            }

            var (codeResponse, response) = await checkoutApiService.SaveShippingMethodAsync(form, saveSelectedValue);
            if (codeResponse != HttpStatusCode.OK)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ToastNotificationService.LongAlert("Eroare la salvarea metodei de expediere");
                });

                return;
            }

            var orderTotalsModel = App.Mapper.Map<CoreOrderTotalsModel>(response.UpdateSectionModel.Model.Confirm.Totals);
            orderTotalsModel.OrderTotal = orderTotalsModel.OrderTotal is "0.00 lei" or "0,00 lei" ? "Gratuit" : orderTotalsModel.OrderTotal;
            // These view changes are queued and not awaited, so the method can return, and its
            // caller can clear IsBusy, before they are applied.
            Device.BeginInvokeOnMainThread(() =>
            {
                CoreOpcModel.Confirm.Totals = orderTotalsModel;
                IsVisibleDiscount = CoreOpcModel.Confirm.Totals.DiscountValue != null && CoreOpcModel.Confirm.Totals.DiscountValue.DecimalValue < 0;

                FreeShippingTresholdProgress = CoreOpcModel.CustomProperties.TryGetValue("response", out var value) ? ((JsonElement)value).GetDecimal() : FreeShippingTresholdProgress;

                // Methods were cleared (PickupInStore TRUE => null PaymentMethodModel)
                CoreOpcModel.SelectPaymentMethod = App.Mapper.Map<CoreSelectPaymentMethodModel>(response.UpdateSectionModel.Model.SelectPaymentMethod);
                // PickupPointId follows the selected point's Id, or becomes null when none is
                // selected. In pickup mode, PlaceOrderPressedAsync then reports a null id as an
                // invalid shipping method.
                CoreOpcModel.ShippingAddress.PickupPointId = CoreOpcModel.ShippingAddress.AvailablePickupPoints.FirstOrDefault(p => p.IsSelected)?.Id?.ToString();
                PreparePaymentMethods();
            });
        }

        /// <summary>
        /// Sends the reward points flag with the system name of the selected method, or of the last
        /// remembered one when none is selected; with neither, nothing is sent. Unlike the other
        /// saves, it changes the view directly, and only command handlers call it.
        /// </summary>
        private async Task SavePaymentMethodAsync()
        {
            var currentPaymentMethodSelect = CoreOpcModel.SelectPaymentMethod.AvailablePaymentMethods.FirstOrDefault(p => p.IsSelected);
            if (currentPaymentMethodSelect != null)
                currentPaymentMethod = currentPaymentMethodSelect;

            if (currentPaymentMethod == null) return;
            var (codeResponse, response) = await checkoutApiService.SavePaymentMethodAsync(new CheckoutPaymentMethodModelDto
            {
                UseRewardPoints = CoreOpcModel.SelectPaymentMethod.UseRewardPoints
            }, currentPaymentMethod.PaymentMethodSystemName);


            if (codeResponse != HttpStatusCode.OK)
            {
                ToastNotificationService.LongAlert("Eroare la salvarea metodei de plată");
                return;
            }
            // Uses the same rule as the other saves: the old progress value stays unless the
            // loaded model has a "response" entry.
            FreeShippingTresholdProgress = CoreOpcModel.CustomProperties.TryGetValue("response", out var value) ? ((JsonElement)value).GetDecimal() : FreeShippingTresholdProgress;

            if (response.UpdateSectionModel.Model.Confirm?.Totals != null)
            {
                var orderTotalsModel = App.Mapper.Map<CoreOrderTotalsModel>(response.UpdateSectionModel.Model.Confirm.Totals);
                orderTotalsModel.OrderTotal = orderTotalsModel.OrderTotal is "0.00 lei" or "0,00 lei" ? "Gratuit" : orderTotalsModel.OrderTotal;
                CoreOpcModel.Confirm.Totals = orderTotalsModel;
                IsVisibleDiscount = CoreOpcModel.Confirm.Totals.DiscountValue != null && CoreOpcModel.Confirm.Totals.DiscountValue.DecimalValue < 0;
            }

            // Without a payment section in the answer, the list stays as it is and
            // PreparePaymentMethods is skipped.
            if (response.UpdateSectionModel.Model.SelectPaymentMethod == null) return;
            CoreOpcModel.SelectPaymentMethod = App.Mapper.Map<CoreSelectPaymentMethodModel>(response.UpdateSectionModel.Model.SelectPaymentMethod);
            PreparePaymentMethods();
        }

        /// <summary>
        /// Posts the Id of the selected installment plan, or an empty string when there is no model
        /// or no selected plan; the answer is not used.
        /// </summary>
        public async Task OneySaveSelectedInstallmentAsync()
        {
            var (_, response) = await oneyApiService.PostInstallmentsAsync(OneyCheckoutPaymentModel?.Installments?.FirstOrDefault(i => i.IsSelected)?.Id ?? string.Empty);
        }

        /// <summary>
        /// When an error is already shown, it is hidden first, so each new message produces a
        /// change from false to true.
        /// </summary>
        private void DisplayCheckoutError(string message)
        {
            if (ShowError) ShowError = false;
            Error = message;
            ShowError = true;
        }

        /// <summary>
        /// Callback from the billing address page; IsBusy stays unchanged when the event does not
        /// carry a new address.
        /// </summary>
        private async Task HandleBillingAddressAddAsync(object sender, EventArgs e)
        {
            // prevents canceling the sheet by pressing back button
            if (e is not AddingNewEventArgs { NewObject: CoreAddressModel newAddress }) return;
            IsBusy = true;

            await AddNewBillingAddressAsync(newAddress);
            IsBusy = false;
        }

        /// <summary>
        /// Callback from the shipping address page. The new address goes into both the shipping and
        /// billing lists as the same object, selected in both. It is saved as the shipping address
        /// first and then as the billing address.
        /// </summary>
        private async Task HandleShippingAddressAddAsync(object sender, EventArgs e)
        {
            // prevents canceling the sheet by pressing back button
            if (e is not AddingNewEventArgs { NewObject: CoreAddressModel newAddress }) return;
            IsBusy = true;

            // A repeat add drops the last entry of all four lists, where the previous unsaved
            // address was appended, so only one entry with Value "0" is kept.
            if (isNewShippingAddressInserted)
            {
                CoreOpcModel.ShippingAddress.AvailableAddresses.Remove(CoreOpcModel.ShippingAddress.AvailableAddresses.LastOrDefault());
                CoreOpcModel.BillingAddress.AvailableAddresses.Remove(CoreOpcModel.BillingAddress.AvailableAddresses.LastOrDefault());
                availableShippingAddresses.Remove(availableShippingAddresses.LastOrDefault());
                availableBillingAddresses.Remove(availableBillingAddresses.LastOrDefault());
            }
            else
                isNewShippingAddressInserted = true;

            var currentShippingSelect = CoreOpcModel.ShippingAddress.AvailableAddresses.FirstOrDefault(a => a.IsSelected);
            if (currentShippingSelect != null)
                currentShippingSelect.IsSelected = false;

            var text = PrepareAddressText(newAddress);
            var insertedAddress = new CoreSimpleDisplayAddress
            {
                IsSelected = true,
                Text = text,
                Value = "0",
                Name = text.Split(',')[0],
                Address = text.Split(',', 2)[1]
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                CoreOpcModel.ShippingAddress.AvailableAddresses.Add(insertedAddress);
                CoreOpcModel.BillingAddress.AvailableAddresses.Add(insertedAddress);
                // Both heights use the shipping list's count, 76 per row capped at 300.
                OnPropertyChanged("AvailableAddresses");
                ShippingAddressListHeight = Math.Min(CoreOpcModel.ShippingAddress.AvailableAddresses.Count * 76, 300);
                BillingAddressListHeight = Math.Min(CoreOpcModel.ShippingAddress.AvailableAddresses.Count * 76, 300);
                OnPropertyChanged(nameof(CoreOpcModel));
            });

            availableShippingAddresses.Add(insertedAddress);
            availableBillingAddresses.Add(insertedAddress);

            // The shipping save runs first and replaces the shipping section with the server's
            // list; the billing save follows with whichever billing entry is selected.
            await SaveShippingAddressAsync();
            await SaveBillingAddressAsync();
            IsBusy = false;
        }

        /// <summary>
        /// Callback from LockersPage, run as async void, so its caller cannot await it. It writes
        /// the chosen locker into the first pickup point whose description contains "locker": that
        /// point's Name and Id become the locker's, PickupPointId follows, and the pickup method is
        /// saved.
        /// </summary>
        private async void HandleLockerSelectAsync(object sender, EventArgs e)
        {
            if (e is not AddingNewEventArgs { NewObject: LockerModel locker }) return;
            IsBusy = true;

            // Without such a point the choice is dropped and only IsBusy is cleared.
            var lockerPickupPoint = CoreOpcModel.ShippingAddress.AvailablePickupPoints.FirstOrDefault(p => p.Description.Contains("locker", StringComparison.InvariantCultureIgnoreCase));
            if (lockerPickupPoint == null)
            {
                IsBusy = false;
                return;
            }

            lockerPickupPoint.Name = locker.Name;
            lockerPickupPoint.Id = locker.Id.ToString();
            CoreOpcModel.ShippingAddress.PickupPointId = locker.Id.ToString();
            await SaveShippingMethodAsync();

            IsBusy = false;
        }
    }
}
