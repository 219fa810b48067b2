/*
 * Drives the return-request page for one order. The page binds picker indices and string-valued
 * commands to a shared ReturnRequestModel, and those setters update visibility flags and IDs on
 * that model. InitializeAsync must run after ReturnRequestModel is assigned, since every selection
 * property reads it. On send, the input is validated, mapped to a DTO with per-item quantities
 * added, submitted for OrderId, and the page is popped only on an OK status with no error message.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.GuestReturnRequest;
using DalvoZo.Core.ApiClient.Services.Orders;
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.Models.GuestReturnRequest;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Orders
{
    public sealed class ReturnOrderPageViewModel : BaseViewModel
    {
        #region Fields

        private readonly IReturnRequestApiService _returnRequestApiService;

        private ReturnRequestModel _returnRequestModel;
        /// <summary>
        /// Set by HandleAddressAdd once a pickup address has been added; nothing in this class
        /// resets it to false.
        /// </summary>
        private bool _addressInserted;
        private bool _invalidAddress;
        private bool _showReturnReasonTextArea;
        private bool _isVisibleBankFields;

        #endregion

        #region Ctor

        /// <summary>
        /// View model for Return Order page
        /// </summary>
        public ReturnOrderPageViewModel(IReturnRequestApiService returnRequestApiService) : base(true)
        {
            _returnRequestApiService = returnRequestApiService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Determines if bank account info can be introduced or not
        /// </summary>
        public bool IsVisibleBankFields
        {
            get => _isVisibleBankFields;
            set { _isVisibleBankFields = value; OnPropertyChanged(nameof(IsVisibleBankFields)); }
        }

        /// <summary>
        /// Determines if return reason textarea can be introduced or not
        /// </summary>
        public bool ShowReturnReasonTextArea
        {
            get => _showReturnReasonTextArea;
            set { _showReturnReasonTextArea = value; OnPropertyChanged(nameof(ShowReturnReasonTextArea));}
        }
        
        /// <summary>
        /// Model that holds all the necessary information for sending the return request model
        /// </summary>
        public ReturnRequestModel ReturnRequestModel
        {
            get => _returnRequestModel;
            set { _returnRequestModel = value; OnPropertyChanged(nameof(ReturnRequestModel)); }
        }

        /// <summary>
        /// Determines if a valid address is selected or not
        /// </summary>
        public bool InvalidAddress
        {
            get => _invalidAddress;
            set { _invalidAddress = value; OnPropertyChanged(nameof(InvalidAddress)); }
        }

        public int OrderId { get; set; }

        public int SelectedReturnReason
        {
            // Translates the stored reason Id into a picker position by finding the matching entry
            // and taking its index in the same list.
            get => ReturnRequestModel.AvailableReturnReasons.IndexOf(ReturnRequestModel.AvailableReturnReasons.FirstOrDefault(returnReason => returnReason.Id == ReturnRequestModel.ReturnRequestReasonId));
            set
            {
                // The value must be a valid index into AvailableReturnReasons, or the indexer
                // throws.
                ReturnRequestModel.ReturnRequestReasonId = ReturnRequestModel.AvailableReturnReasons[value].Id;
                // A reason Id of -1 opens the free-text field; any other Id hides it.
                ShowReturnReasonTextArea = ReturnRequestModel.ReturnRequestReasonId == -1;
                OnPropertyChanged(nameof(SelectedReturnReason));
            }
        }

        public int SelectedReturnAction
        {
            get => ReturnRequestModel.AvailableReturnActions.IndexOf(ReturnRequestModel.AvailableReturnActions.FirstOrDefault(returnAction => returnAction.Id == ReturnRequestModel.ReturnRequestActionId));
            set
            {
                // As with reasons, the value is a list position and must be in range; the stored
                // value is the entry's Id.
                ReturnRequestModel.ReturnRequestActionId = ReturnRequestModel.AvailableReturnActions[value].Id;
                IsVisibleBankFields = ReturnRequestModel.ReturnRequestActionId == 3; // Rambursare cont bancar
                OnPropertyChanged(nameof(SelectedReturnAction));
            }
        }

        public int SelectedBank
        {
            // Banks are matched by display text rather than Id, because the model stores the bank
            // as text.
            get => ReturnRequestModel.AvailableBanks.IndexOf(ReturnRequestModel.AvailableBanks.FirstOrDefault(bank => bank.Text == ReturnRequestModel.Bank));
            set => ReturnRequestModel.Bank = ReturnRequestModel.AvailableBanks[value].Text;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Page to product details command
        /// </summary>
        public IAsyncCommand<OrderItemModel> ProductCommand => new AsyncCommand<OrderItemModel>(ProductPressedAsync);

        /// <summary>
        /// Command for requesting courier for pickup order items
        /// </summary>
        public IAsyncCommand<string> RequestCourierCommand => new AsyncCommand<string>(RequestCourierPressedAsync);

        /// <summary>
        /// Command for using order shipping address for pickup of return order items
        /// </summary>
        public IAsyncCommand<string> UseShippingAddressCommand => new AsyncCommand<string>(UseShippingAddressPressedAsync);
        
        /// <summary>
        /// Command for adding the pickup address of the return
        /// </summary>
        public IAsyncCommand AddReturnAddressCommand => new AsyncCommand(AddReturnAddressPressedAsync);

        /// <summary>
        /// Command to send a return request for an order
        /// </summary>
        public IAsyncCommand SendReturnRequestCommand => new AsyncCommand(SendReturnRequestPressedAsync);

        #endregion

        #region Public methods

        public override async Task InitializeAsync()
        {
            // Setting index 0 runs the setters, so the first reason and action Ids are written
            // into the model and both visibility flags are computed.
            SelectedReturnReason = 0;
            SelectedReturnAction = 0;
            var selectedBankIndex = ReturnRequestModel.AvailableBanks.IndexOf(ReturnRequestModel.AvailableBanks.FirstOrDefault(bank => bank.Text == ReturnRequestModel.Bank));
            // A bank already on the model is kept if it is in the list; otherwise the first entry
            // is selected, which SendReturnRequestPressedAsync treats as no bank chosen.
            SelectedBank = selectedBankIndex > -1 ? selectedBankIndex : 0;

            await base.InitializeAsync();
        }
        
        #endregion

        #region Command handlers

        private static async Task ProductPressedAsync(OrderItemModel orderItem)
        {
            if (orderItem is null) return;

            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(orderItem.ProductId));
        }

        private Task RequestCourierPressedAsync(string parameter)
        {
            if (string.IsNullOrWhiteSpace(parameter))
                return Task.CompletedTask;

            // Only "1" sets true; any other non-blank value sets false, and blank parameters leave
            // the flag unchanged.
            ReturnRequestModel.RequestCourier = parameter == "1";

            return Task.CompletedTask;
        }

        private Task UseShippingAddressPressedAsync(string parameter)
        {
            if (string.IsNullOrWhiteSpace(parameter))
                return Task.CompletedTask;

            ReturnRequestModel.UseShippingAddress = parameter == "1";

            return Task.CompletedTask;
        }

        private async Task AddReturnAddressPressedAsync()
        {
            // HandleAddressAdd is passed as the callback, which is how _addressInserted learns
            // that an address was saved.
            await MainPagesContainerPage.PushAsync(new CreateEditAddressPage(ReturnRequestModel.PickupAddress,
                HandleAddressAdd, "Adresă retur", false));
        }

        private async Task SendReturnRequestPressedAsync()
        {
            IsBusy = true;

            // A separate pickup address is required only when the shipping address is not used.
            InvalidAddress = !ReturnRequestModel.UseShippingAddress && !_addressInserted;

            // The request is rejected if the address is missing, if every item has a return
            // quantity of zero or less, or, for action Id 3, if the bank index is 0 or below or
            // the account number is blank.
            if (InvalidAddress || ReturnRequestModel.OrderItems.All(order => order.QuantityToReturn <= 0) ||
                (ReturnRequestModel.ReturnRequestActionId == 3 && (SelectedBank <= 0 || string.IsNullOrWhiteSpace(ReturnRequestModel.BankAccount))))
            {
                IsBusy = false;
                ToastNotificationService.ShortAlert("Unele câmpuri sunt necompletate sau nu conțin date valide");
                return;
            }

            var returnRequestModel = App.Mapper.Map<ReturnRequestModelDto>(ReturnRequestModel);
            // Item quantities are sent as custom properties rather than mapped fields; for
            // example, item Id 42 with 2 to return adds key "quantity42" with value 2.
            returnRequestModel.CustomProperties = new();

            foreach (var orderItem in ReturnRequestModel.OrderItems)
            {
                // Items with a zero quantity are left out, so only items actually being returned
                // appear in the request.
                if (orderItem.QuantityToReturn > 0)
                {
                    returnRequestModel.CustomProperties.Add($"quantity{orderItem.Id}", orderItem.QuantityToReturn);
                }
            }

            var (status, errorMessage) = await _returnRequestApiService.SubmitReturnRequestAsync(OrderId, returnRequestModel);

            // A non-empty error message counts as a failure even when the status is OK.
            if (status != HttpStatusCode.OK || (!string.IsNullOrEmpty(errorMessage)))
            {
                IsBusy = false;

                ToastNotificationService.ShortAlert("A intervenit o problemă");
                return;
            }

            ToastNotificationService.LongAlert("Cererea ta a fost inregistrată");

            await MainPagesContainerPage.PopAsync();
        }

        private Task HandleAddressAdd(object sender, EventArgs eventArgs)
        {
            // Only an AddingNewEventArgs whose NewObject is a CoreAddressModel counts as an
            // inserted address; other events are ignored.
            if (eventArgs is AddingNewEventArgs { NewObject: CoreAddressModel })
                _addressInserted = true;

            return Task.CompletedTask;
        }
        #endregion

        #region Utility method

        /// <summary>
        /// Builds the quantity choices for each item as strings from 0 up to its ordered Quantity
        /// inclusive, so a Quantity of 3 gives "0", "1", "2", "3". Each call replaces the existing
        /// lists, so repeated calls do not duplicate entries.
        /// </summary>
        public void PrepareOrderItems()
        {
            foreach (var orderItem in ReturnRequestModel.OrderItems)
            {
                orderItem.AvailableQuantities = new();
                for (var i = 0; i <= orderItem.Quantity; i++)
                {
                    orderItem.AvailableQuantities.Add(i.ToString());
                }
            }
        }

        #endregion
    }
}
