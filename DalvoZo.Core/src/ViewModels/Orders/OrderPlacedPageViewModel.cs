/*
 * Backs the confirmation screen shown after an order is placed. The constructor copies contest
 * visibility and colour from App. InitializeAsync then runs base initialization, the order fetch
 * and the banner-setting fetch concurrently, and relies on OrderId being set beforehand. A
 * successful order fetch records a purchase conversion event for the order and fills
 * OrderPaymentStatus. The commands open an external page, or pop this page and then either stop
 * there or switch to the account tab and push the details page for the same order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Orders
{
    public sealed partial class OrderPlacedPageViewModel : BaseViewModel
    {
        private readonly Services.Common.ICommonService commonService;
        private readonly Services.Tracking.IFacebookConversionsService facebookConversionsService;
        private readonly ApiClient.Services.Orders.IOrderApiService orderApiService;

        private int orderId;
        private string orderPaymentStatus;
        private bool isVisibleContestContent;
        private bool isContestSignedUpOrder;
        private bool isVisibleMero;
        private Color contestColor;

        public OrderPlacedPageViewModel(
            Services.Common.ICommonService commonService,
            Services.Tracking.IFacebookConversionsService facebookConversionsService,
            ApiClient.Services.Orders.IOrderApiService orderApiService)
            : base(true)
        {
            this.commonService = commonService;
            this.facebookConversionsService = facebookConversionsService;
            this.orderApiService = orderApiService;

            // These values are read once, at construction.
            IsVisibleContestContent = App.IsVisibleContestContent;
            ContestColor = App.ContestColor;
        }

        public bool IsVisibleContestContent
        {
            get => isVisibleContestContent;
            set
            {
                isVisibleContestContent = value;
                OnPropertyChanged();
            }
        }

        public bool IsVisibleMero
        {
            get => isVisibleMero;
            set
            {
                isVisibleMero = value;
                OnPropertyChanged();
            }
        }

        public int OrderId
        {
            get => orderId;
            set
            {
                orderId = value;
                OnPropertyChanged();
            }
        }

        public string OrderPaymentStatus
        {
            get => orderPaymentStatus;
            set
            {
                orderPaymentStatus = value;
                OnPropertyChanged();
            }
        }

        public Color ContestColor
        {
            get => contestColor;
            set
            {
                // Assigning an equal colour raises no notification.
                if (value.Equals(contestColor))
                {
                    return;
                }

                contestColor = value;
                OnPropertyChanged();
            }
        }

        public bool IsContestSignedUpOrder
        {
            get => isContestSignedUpOrder;
            set
            {
                isContestSignedUpOrder = value;
                OnPropertyChanged();
            }
        }

        public IAsyncCommand MeroDetailsCommand =>
            new AsyncCommand(MeroDetailsPressedAsync);

        public IAsyncCommand OrderDetailsCommand =>
            new AsyncCommand(OrderDetailsPressedAsync);

        public IAsyncCommand ContinueShoppingCommand =>
            new AsyncCommand(ContinueShoppingPressedAsync);

        #region BaseViewModel Members

        public override async Task InitializeAsync()
        {
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),

                FetchOrderDetailsAsync(),

                FetchMeroVisibilityAsync()
            });
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Opens a fixed external address through the platform launcher. It uses no instance state,
        /// so it is static.
        /// </summary>
        private static async Task MeroDetailsPressedAsync() =>
            await Launcher.OpenAsync("https://mero.ro/pro?utm_source=bbs_order");

        private async Task OrderDetailsPressedAsync()
        {
            // The order matters: this page is popped first, then the Account tab is selected, and
            // only then is the details page pushed on top.
            await Views.Common.MainPagesContainerPage.PopAsync(true);
            Views.Common.MainPagesContainerPage.CurrentNavigationBarPage = Domain.NavigationBarPage.Account;

            await Views.Common.MainPagesContainerPage.PushAsync(new Views.Orders.OrderDetailsPage(orderId), true);
        }

        private static async Task ContinueShoppingPressedAsync() =>
            await Views.Common.MainPagesContainerPage.PopAsync(true);

        private async Task FetchMeroVisibilityAsync()
        {
            // Only the banner setting is requested, by its name.
            var settingsModel = await commonService.GetSettingsAsync(new List<string> { Defaults.IsVisibleMeroBannerSettingName });

            bool isVisibleMero = false;

            try
            {
                // bool.Parse accepts "true" or "false" in any letter case. A missing key or any
                // other text throws, the empty catch swallows it, and the banner stays hidden.
                isVisibleMero = bool.Parse(settingsModel[Defaults.IsVisibleMeroBannerSettingName]);
            }
            catch { }

            IsVisibleMero = isVisibleMero;
        }

        private async Task FetchOrderDetailsAsync()
        {
            // OrderId must already be set when InitializeAsync runs, or this queries order 0.
            var (statusCode, orderDto) = await orderApiService.GetOrderDetailsAsync(OrderId);

            // A failed call or an empty body skips both the conversion tracking and the status
            // text.
            if (orderDto == null || statusCode != HttpStatusCode.OK)
            {
                return;
            }

            // The purchase event is sent only after a successful fetch, with the order id as a
            // string, and before the status text is set.
            await facebookConversionsService.TrackEventAsync(ApiClient.Domain.Tracking.ApiConversionsEventType.Purchase, OrderId.ToString());

            // The text is a fixed prefix followed by the payment method status from the API.
            OrderPaymentStatus = $"Plata comenzii este {orderDto.PaymentMethodStatus}";
        }

        #endregion
    }
}
