/*
 * Drives a page where the user picks a billing address for a subscription product, filters the
 * list, adds a new address and confirms. Initialization reads a product-id setting, loads that
 * product's details, normalizes its addresses and keeps them in AvailableBillingAddresses, while
 * the membership's AvailableAddresses holds what is currently shown. Filtering rebuilds the shown
 * collection from that full list. Selection moves the IsSelected flag and records the chosen id on
 * the membership. Confirming subscribes, fetches redirection payment content, pops two pages and
 * pushes the payment page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Services.Checkout;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Services.Common;
using DalvoZo.Core.Services.Products;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Payment;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Common;

public sealed class ConnectBillingAddressPageViewModel : BaseViewModel
{
    private readonly ICheckoutApiService checkoutApiService;
    private readonly ICommonService commonService;
    private readonly IProductService productService;
    /// <summary>
    /// The full address list, independent of the search term; filtering rebuilds the shown
    /// collection from its items, so it is the source for every search.
    /// </summary>
    private IList<CoreSimpleDisplayAddress> AvailableBillingAddresses { get; set; }
    /// <summary>
    /// Computed property, so the view only re-reads it when it is raised by name, as
    /// FetchConnectProductDetailsAsync does after loading.
    /// </summary>
    public bool ShowBillingAddressFilterBar =>
        ConnectProductDetails != null && ConnectProductDetails.Membership != null &&
        ConnectProductDetails.Membership.AvailableAddresses.Count >= 5;
    public int? SubscriptionId { get; set; }
    private string billingAddressSearchTerm;
    public string BillingAddressSearchTerm
    {
        get => billingAddressSearchTerm;
        set
        {
            billingAddressSearchTerm = value;
            OnPropertyChanged();
        }
    }
    private ProductDetailsModel connectProductDetails;
    public ProductDetailsModel ConnectProductDetails
    {
        get => connectProductDetails;
        private set
        {
            connectProductDetails = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Set once a user-created address has been appended to the end of both lists, so that a later
    /// new address replaces it instead of adding a second one.
    /// </summary>
    private bool isNewBillingAddressInserted;

    private bool showError;
    public bool ShowError
    {
        get => showError;
        set
        {
            showError = value;
            OnPropertyChanged();
        }
    }
    private string error;
    public string Error
    {
        get => error;
        set
        {
            error = value;
            OnPropertyChanged();
        }
    }
    private int billingAddressListHeight;
    public int BillingAddressListHeight
    {
        get => billingAddressListHeight;
        set
        {
            billingAddressListHeight = value;
            OnPropertyChanged();
        }
    }
    public ConnectBillingAddressPageViewModel(
        ICheckoutApiService checkoutApiService,
        ICommonService commonService,
        IProductService productService
    ) : base(true)
    {
        this.checkoutApiService = checkoutApiService;
        this.commonService = commonService;
        this.productService = productService;
    }
    public override async Task InitializeAsync()
    {
        // The base initialization and the product fetch run concurrently. The shimmer is hidden
        // only after both finish, including when the fetch returned early or failed.
        await Task.WhenAll(new List<Task>
        {
            base.InitializeAsync(),
            FetchConnectProductDetailsAsync()
        });
        IsVisibleShimmer = false;
    }

    public override async Task BackPressedAsync()
    {
        MainPagesContainerPage.TriggerShoppingCartItemsModified();
        await base.BackPressedAsync();
    }

    private Task FilterBillingAddressesAsync()
    {
        // A null search term becomes an empty string, and every Text contains it, so clearing the
        // search shows all addresses again.
        ConnectProductDetails.Membership.AvailableAddresses = new ObservableRangeCollection<CoreSimpleDisplayAddress>(
            AvailableBillingAddresses.Where(a =>
                a.Text.Contains(BillingAddressSearchTerm ?? string.Empty, StringComparison.OrdinalIgnoreCase)));
        // The height is 73 per row, capped at 300. For example, 3 addresses give 219 and 5
        // addresses give 365, which is capped to 300.
        BillingAddressListHeight = Math.Min(ConnectProductDetails.Membership.AvailableAddresses.Count * 73, 300);
        return Task.CompletedTask;
    }
    private Task BillingAddressPressedAsync(CoreSimpleDisplayAddress coreSimpleDisplayAddress)
    {
        if (coreSimpleDisplayAddress == null)
        {
            return Task.CompletedTask;
        }
        var previouslySelected =
            ConnectProductDetails.Membership.AvailableAddresses.FirstOrDefault(a => a.IsSelected);
        // With a search active, the previously selected item may be filtered out of the shown
        // collection. It is therefore cleared in the full list, unless it is the item being
        // pressed.
        if (!string.IsNullOrWhiteSpace(BillingAddressSearchTerm))
        {
            var unfilteredPrevAddressItem =
                AvailableBillingAddresses.FirstOrDefault(a => a.IsSelected);
            if (unfilteredPrevAddressItem != null && unfilteredPrevAddressItem.Value != coreSimpleDisplayAddress.Value)
            {
                unfilteredPrevAddressItem.IsSelected = false;
            }
        }
        if (previouslySelected != null)
        {
            // Pressing the item that is already selected leaves it selected and changes nothing.
            if (previouslySelected.Value == coreSimpleDisplayAddress.Value)
            {
                return Task.CompletedTask;
            }
            previouslySelected.IsSelected = false;
        }
        var selectedItem =
            ConnectProductDetails.Membership.AvailableAddresses.FirstOrDefault(a =>
                a.Value == coreSimpleDisplayAddress.Value);
        if (selectedItem == null)
        {
            return Task.CompletedTask;
        }
        selectedItem.IsSelected = true;
        // Value is parsed as an integer id. An address added on this page carries Value "0", which
        // gives an id of 0.
        ConnectProductDetails.Membership.BillingAddressId = int.Parse(selectedItem.Value);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Pushes the address editor with the membership's address. The editor reports its result
    /// through HandleBillingAddressAddAsync.
    /// </summary>
    private async Task NewBillingAddressPressedAsync() =>
        await MainPagesContainerPage.PushAsync(new CreateEditAddressPage(ConnectProductDetails.Membership.Address,
            HandleBillingAddressAddAsync,"Adresă nouă"));
    private async Task ConfirmPressedAsync()
    {
        IsBusy = true;
        try
        {
            var errorMessage = string.Empty;
            // The only check looks at the shown collection, so a selection hidden by the current
            // filter counts as no selection.
            if (ConnectProductDetails.Membership.AvailableAddresses.FirstOrDefault(a => a.IsSelected) ==
                null)
            {
                errorMessage += "Adresă de facturare invalidă\n";
            }

            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                DisplayCheckoutError(errorMessage);
                return;
            }

            // The returned order id is only used if the payment call below succeeds.
            var orderId = await productService.ConnectSubscribeAsync(ConnectProductDetails.Membership, SubscriptionId);
            var (status, htmlContent) = await checkoutApiService.CompleteRedirectionPaymentAsync();
            // On any status other than OK, the method returns without navigating or showing a
            // message. The finally block still runs.
            if (status != System.Net.HttpStatusCode.OK)
            {
                return;
            }
            // Two pages are popped before the payment page is pushed.
            await MainPagesContainerPage.PopAsync();
            await MainPagesContainerPage.PopAsync();
            await MainPagesContainerPage.PushAsync(new RedirectForPaymentPage(htmlContent, orderId,
                    ConnectProductDetails.ProductPrice.PriceValue.DecimalValue, false));
        }
        catch
        {
            // Any failure from subscribing, payment or navigation ends in the same generic toast.
            ToastNotificationService.LongAlert(Defaults.GenericErrorMessage);
        }
        finally
        {
            // Runs on every path, including validation failure and early return, so the busy flag
            // is always cleared.
            MainPagesContainerPage.TriggerShoppingCartItemsModified();
            IsBusy = false;
        }
    }

    private async Task FetchConnectProductDetailsAsync()
    {
        try
        {
            var settings = await commonService.GetSettingsAsync(new List<string>
            {
                Defaults.ConnectProductIdSettingName
            });
            // Any exception from the settings lookup or the parse is swallowed, leaving 0. The
            // method then returns, and ConnectProductDetails stays null.
            var productId = 0;
            try
            {
                productId = int.Parse(settings[Defaults.ConnectProductIdSettingName],
                            System.Globalization.CultureInfo.InvariantCulture);
            }
            catch { }
            if (productId <= 0)
            {
                return;
            }
            ConnectProductDetails = await productService.GetProductDetailsAsync(productId);
            // Addresses are normalized in place. ToList then copies the same items into a separate
            // list that filtering does not replace.
            ConnectProductDetails.Membership.AvailableAddresses =
                PrepareAddresses(ConnectProductDetails.Membership.AvailableAddresses);
            AvailableBillingAddresses =
                ConnectProductDetails.Membership.AvailableAddresses.ToList();
            BillingAddressListHeight = Math.Min(ConnectProductDetails.Membership.AvailableAddresses.Count * 73, 300);
            OnPropertyChanged(nameof(ShowBillingAddressFilterBar));
        }
        catch (Exception ex)
        {
            // On failure the page is popped. A CustomException shows its own message in a long
            // toast, and any other error shows the generic message in a short toast.
            await MainPagesContainerPage.PopAsync();
            switch (ex)
            {
                case CustomException exception:
                    ToastNotificationService.LongAlert(exception.Message);
                    break;
                default:
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                    break;
            }
        }
    }
    /// <summary>
    /// Strips "&lt;br /&gt;" from Text, then sets Name to the part before the first comma and
    /// Address to the rest. For example, "Name, Street 1, City" gives Name "Name" and Address "
    /// Street 1, City", keeping the leading space.
    /// </summary>
    private static ObservableRangeCollection<CoreSimpleDisplayAddress> PrepareAddresses(
        ObservableRangeCollection<CoreSimpleDisplayAddress> addresses)
    {
        foreach (var address in addresses)
        {
            address.Text = address.Text.Replace("<br />", "");
            address.Name = address.Text.Split(',')[0];
            address.Address = address.Text.Split(',', 2)[1];
        }
        return addresses;
    }

    /// <summary>
    /// Builds "displayName,part, part" with no space after the first comma, so that Split(',', 2)
    /// separates the name from the address. For example, with no company, first name A, last name
    /// B, city X and zip 100, the result is "A B,X, 100".
    /// </summary>
    private static string PrepareAddressText(DalvoZo.Core.Models.Address.CoreAddressModel address)
    {
        var addressStringParts = new List<string>();
        // A state is added only when it is enabled and has a positive id. The other parts need to
        // be enabled and non-empty, and they are added in the order state, city, street, number,
        // zip, phone.
        if (address.StateProvinceEnabled && (address.StateProvinceId ?? 0) > 0)
            addressStringParts.Add(address.StateProvinceName);
        if (address.CityEnabled && !string.IsNullOrEmpty(address.City))
            addressStringParts.Add(address.City);
        if (address.StreetAddressEnabled && !string.IsNullOrEmpty(address.Address1))
            addressStringParts.Add(address.Address1);
        if (address.StreetNumberEnabled && !string.IsNullOrEmpty(address.StreetNumber))
            addressStringParts.Add(address.StreetNumber);
        if (address.ZipPostalCodeEnabled && !string.IsNullOrEmpty(address.ZipPostalCode))
            addressStringParts.Add(address.ZipPostalCode);
        if (address.PhoneEnabled && !string.IsNullOrEmpty(address.PhoneNumber))
            addressStringParts.Add(address.PhoneNumber);
        // Drops parts that are only whitespace, such as a null StateProvinceName.
        addressStringParts.RemoveAll(string.IsNullOrWhiteSpace);
        // The company name takes precedence over the person's name when it is present.
        var displayName = string.IsNullOrWhiteSpace(address.Company)
            ? $"{address.FirstName} {address.LastName}"
            : $"{address.Company}";
        return $"{displayName},{string.Join(", ", addressStringParts)}";
    }
    private void AddNewBillingAddress(DalvoZo.Core.Models.Address.CoreAddressModel addressModel)
    {
        if (isNewBillingAddressInserted)
        {
            // Removes the last item of both lists. This is the previously inserted address, since
            // the flag is set only after an insert.
            ConnectProductDetails.Membership.AvailableAddresses.Remove(
                ConnectProductDetails.Membership.AvailableAddresses.LastOrDefault());
            AvailableBillingAddresses.Remove(AvailableBillingAddresses.LastOrDefault());
        }
        else
        {
            isNewBillingAddressInserted = true;
        }
        var preSelectedAddress =
            ConnectProductDetails.Membership.AvailableAddresses.FirstOrDefault(a => a.IsSelected);
        if (preSelectedAddress != null)
        {
            preSelectedAddress.IsSelected = false;
        }
        var addressSimpleDisplayText = PrepareAddressText(addressModel);
        // Value "0" marks the address as not yet saved, matching the BillingAddressId of 0 set
        // below.
        var insertedAddress = new CoreSimpleDisplayAddress
        {
            IsSelected = true,
            Value = "0",
            Text = addressSimpleDisplayText,
            Address = addressSimpleDisplayText.Split(',', 2)[1],
            Name = addressSimpleDisplayText.Split(',', 2)[0]
        };
        // The change to the shown collection and the height update are posted to the main thread.
        // The full list and BillingAddressId are updated immediately.
        Device.BeginInvokeOnMainThread(() =>
        {
            ConnectProductDetails.Membership.AvailableAddresses.Add(insertedAddress);
            BillingAddressListHeight = Math.Min(ConnectProductDetails.Membership.AvailableAddresses.Count * 73, 300);
        }
        );
        AvailableBillingAddresses.Add(insertedAddress);
        ConnectProductDetails.Membership.BillingAddressId = 0;
    }

    private void DisplayCheckoutError(string message)
    {
        // An error already showing is first hidden, so that setting ShowError to true raises a
        // change from false to true again for a repeated error.
        if (ShowError)
        {
            ShowError = false;
        }
        Error = message;
        ShowError = true;
    }
    private Task HandleBillingAddressAddAsync(object sender, EventArgs e)
    {
        // Ignores events whose NewObject is not a CoreAddressModel.
        if (e is not AddingNewEventArgs { NewObject: CoreAddressModel coreAddressModel })
        {
            return Task.CompletedTask;
        }
        AddNewBillingAddress(coreAddressModel);
        return Task.CompletedTask;
    }

    #region Commands

    public IAsyncCommand BackCommand => new AsyncCommand(BackPressedAsync);
    public IAsyncCommand<CoreSimpleDisplayAddress> BillingAddressCommand => new AsyncCommand<CoreSimpleDisplayAddress>(BillingAddressPressedAsync);
    public IAsyncCommand NewBillingAddressCommand => new AsyncCommand(NewBillingAddressPressedAsync);
    public IAsyncCommand ConfirmCommand => new AsyncCommand(ConfirmPressedAsync);
    public IAsyncCommand FilterBillingAddressesCommand => new AsyncCommand(FilterBillingAddressesAsync);
    #endregion
}
