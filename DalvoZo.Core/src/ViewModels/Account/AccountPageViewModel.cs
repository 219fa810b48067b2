/*
 * Drives the account screen: the constructor builds a fixed list of menu entries, each bound to a
 * command that pushes a page onto MainPagesContainerPage, and InitializeAsync fills the greeting,
 * role text, role flag and role color from SecureStorage. The side-menu and logout commands are
 * public for direct binding, while the others are reached only through the menu entries. The
 * page-opening handlers are static and share no state with the instance, and only logout uses the
 * injected account service. Each property setter raises PropertyChanged by name, so the view
 * refreshes once initialization assigns the values.
 */
using System;
using System.Threading.Tasks;
using DalvoZo.Core.Models.Account;
using DalvoZo.Core.Services.Account;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Orders;
using DalvoZo.Core.Views.Payment;
using DalvoZo.Core.Domain;

namespace DalvoZo.Core.ViewModels.Account
{
    public sealed partial class AccountPageViewModel : BaseViewModel
    {
        readonly IAccountService accountService;
        string customerRole;
        string greeting;
        bool isConnectCustomerRole;
        Color customerRoleColor;

        public AccountPageViewModel(IAccountService accountService)
            : base(true)
        {
            this.accountService = accountService;
            MultipleInitializations = true;
            Greeting = "Bun venit!";
            // Menu order follows this list. Each Command property is read once here, so every
            // entry keeps the AsyncCommand instance created at construction. The Connect entry has
            // no Icon and is marked with IsConnect instead.
            AccountMenuItems = new ObservableRangeCollection<AccountOptionModel>()
            {
                new AccountOptionModel
                {
                    Icon = "\uf05a",
                    Name = "Informații client",
                    Command = CustomerInformationCommand
                },
                new AccountOptionModel
                {
                    Name = "Connect",
                    Command = ConnectCommand,
                    IsConnect = true
                },
                new AccountOptionModel
                {
                    Icon = "\uf3c5",
                    Name = "Adrese",
                    Command = AddressesCommand
                },
                new AccountOptionModel
                {
                    Icon = "\uf07a",
                    Name = "Comenzi",
                    Command = OrdersCommand
                },
                new AccountOptionModel
                {
                    Icon = "\uf2f1",
                    Name = "Abonamente „Reintrat în stoc”",
                    Command = BackInStockSubscriptionsCommand
                },
                new AccountOptionModel
                {
                    Icon = "\uf4be",
                    Name = "Puncte de fidelitate",
                    Command = RewardPointsCommand
                },
                new AccountOptionModel
                {
                    Icon = "\uf084",
                    Name = "Schimbare parolă",
                    Command = PasswordChangeCommand
                },
                new AccountOptionModel
                {
                    Icon = "\uf559",
                    Name = "Recenzii produse",
                    Command = ReviewsCommand
                },
                new AccountOptionModel
                {
                    Icon = "\uF573",
                    Name = "GDPR",
                    Command = GdprCommand
                },
                 new AccountOptionModel
                {
                    Icon = "\uF09D",
                    Name = "Cardurile mele",
                    Command = MyCardsCommand
                },
                new AccountOptionModel
                {
                    Icon = "\uf570",
                    Name = "Garanții",
                    Command = WarrantiesCommand
                }
            };
        }

        public ObservableRangeCollection<AccountOptionModel> AccountMenuItems { get; set; }

        public Color CustomerRoleColor
        {
            get { return customerRoleColor; }
            set
            {
                customerRoleColor = value;
                OnPropertyChanged("CustomerRoleColor");
            }
        }

        public bool IsConnectCustomerRole
        {
            get { return isConnectCustomerRole; }
            set
            {
                isConnectCustomerRole = value;
                OnPropertyChanged("IsConnectCustomerRole");
            }
        }

        public string CustomerRole
        {
            get { return customerRole; }
            set
            {
                customerRole = value;
                OnPropertyChanged("CustomerRole");
            }
        }

        public string Greeting
        {
            get { return greeting; }
            set
            {
                // Only Greeting skips the notification when the value is unchanged; the other
                // setters always raise PropertyChanged, even for an equal value.
                if (greeting == value)
                    return;
                greeting = value;
                OnPropertyChanged("Greeting");
            }
        }

        #region Commands

        /// <summary>
        /// Each read of these expression-bodied properties builds a new AsyncCommand, so a binding
        /// and a menu entry hold separate instances that share only the handler method.
        /// </summary>
        public IAsyncCommand SideMenuCommand => new AsyncCommand(SideMenuPressedAsync);
        IAsyncCommand CustomerInformationCommand => new AsyncCommand(CustomerInformationPressedAsync);
        IAsyncCommand ConnectCommand => new AsyncCommand(ConnectPressedAsync);
        IAsyncCommand AddressesCommand => new AsyncCommand(AddressesPressedAsync);
        IAsyncCommand OrdersCommand => new AsyncCommand(OrdersPressedAsync);
        IAsyncCommand BackInStockSubscriptionsCommand => new AsyncCommand(BackInStockSubscriptionsPressedAsync);
        IAsyncCommand RewardPointsCommand => new AsyncCommand(RewardPointsPressedAsync);
        IAsyncCommand PasswordChangeCommand => new AsyncCommand(PasswordChangePressedAsync);
        IAsyncCommand ReviewsCommand => new AsyncCommand(ReviewsPressedAsync);
        IAsyncCommand GdprCommand => new AsyncCommand(GdprPressedAsync);
        IAsyncCommand WarrantiesCommand => new AsyncCommand(WarrantiesPressedAsync);
        IAsyncCommand MyCardsCommand => new AsyncCommand(MyCardsPressedAsync);
        public IAsyncCommand LogoutCommand => new AsyncCommand(LogoutPressedAsync);

        #endregion

        #region Lifecycle

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // SecureStorage.GetAsync yields null for a key that was never stored, so the first
            // name and the role must both be treated as optional below.
            string firstName = await SecureStorage.GetAsync(Defaults.FirstNameKey);
            CustomerRole = await SecureStorage.GetAsync(Defaults.CustomerRoleKey);
            // A null or whitespace first name yields the same text as the constructor default;
            // otherwise a comma, a space and the name are inserted before the exclamation mark.
            Greeting = $"Bun venit{(!string.IsNullOrWhiteSpace(firstName) ? $", {firstName}" : string.Empty)}!";
            // The comparison is culture-invariant and ignores case, and a null role gives false
            // through the null-conditional and the ?? fallback.
            IsConnectCustomerRole = CustomerRole?.Equals("Connect", StringComparison.InvariantCultureIgnoreCase) ?? false;
            // Unlike the flag above, these cases match exactly and are case-sensitive: any other
            // role, including null or "connect" in lower case, leaves CustomerRoleColor at
            // whatever value it already had.
            switch (CustomerRole)
            {
                case "Academie":
                    // Each cast assumes that the key exists in the application resources and holds
                    // a Color; a missing key or a value of another type throws here.
                    CustomerRoleColor = (Color)Application.Current.Resources["VeryGoodRatingColor"];
                    break;
                case "Distribuitor":
                    CustomerRoleColor = (Color)Application.Current.Resources["DarkBackgroundColor"];
                    break;
                case "Europa Distribution":
                    CustomerRoleColor = (Color)Application.Current.Resources["EuropeDistributionRoleColor"];
                    break;
                case "Partener":
                    CustomerRoleColor = (Color)Application.Current.Resources["DarkerOrange"];
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Private methods

        static async Task SideMenuPressedAsync()
        {
            var pages = MainPagesContainerPage.MainNavigation.NavigationStack;
            // The flyout opens only when the main navigation stack holds exactly one page; with
            // pushed pages on top, or with no stack at all, the tap is ignored.
            if (pages is null || pages.Count != 1)
                return;
            MainPagesContainerPage.FlyoutPage.IsPresented = true;
            // Awaiting a completed task keeps the method async, so it fits the AsyncCommand
            // delegate without doing any further work.
            await Task.CompletedTask;
        }

        static async Task CustomerInformationPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new CustomerInfoPage(), animated: true);
        }

        static async Task ConnectPressedAsync()
        {
            // The token read from SecureStorage is null when none is stored, and ConnectPage
            // receives it as it is.
            string token = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new ConnectPage(token), animated: true);
        }

        static async Task AddressesPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new CustomerAddressesPage(), animated: true);
        }

        static async Task OrdersPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new OrdersPage(), animated: true);
        }

        static async Task BackInStockSubscriptionsPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new BackInStockPage(), animated: true);
        }

        static async Task RewardPointsPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new RewardPointsPage(), animated: true);
        }

        static async Task PasswordChangePressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new PasswordChangePage(), animated: true);
        }

        static async Task ReviewsPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new CustomerProductReviewsPage(), animated: true);
        }

        static async Task GdprPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new GdprPage(), animated: true);
        }

        static async Task WarrantiesPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new WarrantiesPage(), animated: true);
        }

        static async Task MyCardsPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new CardsPage(), animated: true);
        }

        async Task LogoutPressedAsync()
        {
            // The navigation reset, the cart refresh and the toast run only after LogoutAsync
            // completes; if it throws, none of them happen.
            await accountService.LogoutAsync();
            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.Home;
            MainPagesContainerPage.TriggerShoppingCartItemsModified();
            ToastNotificationService.ShortAlert("V-ați deconectat");
        }

        #endregion
    }
}
