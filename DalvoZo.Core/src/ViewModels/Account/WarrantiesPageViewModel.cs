/*
 * Backs the warranties page. It loads the customer's warranties, optionally filtered by whether
 * they are still valid, and exposes commands that open a warranty's order, product or review page
 * or download its PDF. InitializeAsync selects the first filter option, then runs the base
 * initialization alongside the first fetch. FilterWarantiesAsync guards FetchWarrantiesAsync,
 * which maps the filter to the API's nullable flag and publishes the result through
 * CustomerWarrantiesModel. IsBusy is set around both the fetch and the download and reset in
 * finally blocks.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Autofac;
using DalvoZo.Core.ApiClient;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.ApiClient.Services.Account;
using DalvoZo.Core.ApiClient.Services.Customer;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Orders;
using DalvoZo.Core.Views.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed class WarrantiesPageViewModel : BaseViewModel
    {
        private readonly IAccountApiService accountApiService;
        private readonly ICustomerApiService customerApiService;
        private CustomerWarrantiesModel customerWarrantiesModel;

        private SelectListItem selectedValability;

        public WarrantiesPageViewModel(
            IAccountApiService accountApiService,
            ICustomerApiService customerApiService) : base(true)
        {
            this.accountApiService = accountApiService;
            this.customerApiService = customerApiService;

            // FetchWarrantiesAsync switches on these Value strings, so changing one changes the
            // filter it produces. "All" must stay first because InitializeAsync selects the first
            // item as the default.
            ValabilityOptions = new ObservableRangeCollection<SelectListItem>
            {
                new SelectListItem
                {
                    Text = "Toate", Selected = true, Value = "All"
                },

                new SelectListItem
                {
                    Text = "Da", Selected = false, Value = "Yes"
                },

                new SelectListItem
                {
                    Text = "Nu", Selected = false, Value = "No"
                }
            };
        }

        private ObservableRangeCollection<SelectListItem> ValabilityOptions { get; }

        public CustomerWarrantiesModel CustomerWarrantiesModel
        {
            get => customerWarrantiesModel;
            private set
            {
                customerWarrantiesModel = value;
                OnPropertyChanged();
            }
        }

        private SelectListItem SelectedValability
        {
            get => selectedValability;
            set
            {
                selectedValability = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each of these properties builds a new AsyncCommand on every read. A null warranty
        /// parameter makes any of them do nothing.
        /// </summary>
        public IAsyncCommand<CustomerWarrantyModel> OrderDetailsCommand
            => new AsyncCommand<CustomerWarrantyModel>(OrderDetailsPressedAsync);

        public IAsyncCommand<CustomerWarrantyModel> DownloadCommand
            => new AsyncCommand<CustomerWarrantyModel>(DownloadPressedAsync);

        public IAsyncCommand<CustomerWarrantyModel> WriteReviewCommand
            => new AsyncCommand<CustomerWarrantyModel>(WriteReviewPressedAsync);

        public IAsyncCommand<CustomerWarrantyModel> ProductCommand
            => new AsyncCommand<CustomerWarrantyModel>(ProductPressedAsync);

        public override async Task InitializeAsync()
        {
            // This must be set before the fetch starts: FilterWarantiesAsync skips the request
            // while no option is selected, and FetchWarrantiesAsync reads its Value.
            SelectedValability = ValabilityOptions.FirstOrDefault();

            // The base initialization and the first warranties fetch run concurrently, and this
            // awaits both.
            await Task.WhenAll(new System.Collections.Generic.List<Task>
            {
                base.InitializeAsync(),
                FilterWarantiesAsync(true)
            });
        }

        private static async Task OrderDetailsPressedAsync(CustomerWarrantyModel customerWarranty)
        {
            if (customerWarranty == null)
            {
                return;
            }

            await MainPagesContainerPage.PushAsync(new OrderDetailsPage(customerWarranty.OrderId));
        }

        private async Task DownloadPressedAsync(CustomerWarrantyModel customerWarranty)
        {
            if (customerWarranty == null)
            {
                return;
            }

            IsBusy = true;
            try
            {
                ToastNotificationService.LongAlert("Se descarcă...");

                var localStorageService = DependencyService.Get<ILocalStorageService>();

                // For warranty Id 42, this requests the download endpoint formatted with 42 under
                // the API base URL and saves the file as "Warranty-42.pdf".
                var fileUrl = $"{ApiDefaults.BaseApiUrl}/{string.Format(ApiDefaults.DownloadWarrantyEndpoint, customerWarranty.Id)}";
                var fileName = $"Warranty-{customerWarranty.Id}.pdf";
                // The download goes through the platform storage service, not the API client, so
                // the current customer's token is added here as a Bearer Authorization header.
                var headers = new System.Collections.Generic.Dictionary<string, string>
                {
                    {"Authorization", $"Bearer {await accountApiService.GetCurrentCustomerTokenAsync()}"}
                };

                await localStorageService.DownloadFileAsync(fileUrl, fileName, headers);
            }
            finally
            {
                // IsBusy is reset even when the token lookup or the download throws, so the page
                // does not stay busy.
                IsBusy = false;
            }
        }

        private static async Task WriteReviewPressedAsync(CustomerWarrantyModel customerWarranty)
        {
            if (customerWarranty == null)
            {
                return;
            }

            await MainPagesContainerPage.PushAsync(new AddProductReviewPage(customerWarranty.ProductId));
        }

        private static async Task ProductPressedAsync(CustomerWarrantyModel customerWarranty)
        {
            if (customerWarranty == null)
            {
                return;
            }

            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(customerWarranty.ProductId));
        }

        private async Task FetchWarrantiesAsync()
        {
            IsBusy = true;
            try
            {
                // "All" sends null for no filter and "Yes" sends true; every other value,
                // including "No", sends false.
                var warrantyValability = SelectedValability.Value switch
                {
                    "All" => null as bool?,
                    "Yes" => true,
                    _ => false
                };

                var (status, warrantiesModelDto) = await customerApiService.GetCustomerWarrantiesAsync(warrantyValability);
                // On any other status, the previously loaded model stays in place and nothing is
                // raised here.
                if (status == HttpStatusCode.OK)
                {
                    CustomerWarrantiesModel =
                        App.Mapper.Map<CustomerWarrantiesModelDto, CustomerWarrantiesModel>(warrantiesModelDto);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// This fetches only when called with valabilityChanged set and an option selected; with
        /// the default false it does nothing.
        /// </summary>
        private async Task FilterWarantiesAsync(bool valabilityChanged = false)
        {
            if (valabilityChanged && SelectedValability != null)
            {
                await FetchWarrantiesAsync();
            }
        }
    }
}
