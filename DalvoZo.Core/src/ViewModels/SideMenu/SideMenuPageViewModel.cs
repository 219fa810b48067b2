/*
 * Drives the side flyout menu, which shows either a fixed list of navigation entries or the
 * catalog categories, depending on which tab is selected. Categories are fetched during
 * InitializeAsync and kept in Categories. SideMenuItems is rebuilt whenever the tab changes or
 * initialization finishes, and each rebuild turns the current data into SideMenuOptionModel
 * entries. Most entries carry a command that pushes a page onto MainPagesContainerPage and then
 * closes the flyout; pages that need the stored access token read it from SecureStorage first. The
 * language buttons save the choice through ICommonService and SecureStorage before switching the
 * localization culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Services.Catalog;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Localization;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Services.Account;
using DalvoZo.Core.Services.Common;
using DalvoZo.Core.Views.Account;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using DalvoZo.Core.Views.SideMenu;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.SideMenu
{
    public sealed class SideMenuPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by FetchCategoriesAsync.
        /// </summary>
        private readonly ICatalogApiService catalogApiService;
        /// <summary>
        /// Used only by the two language handlers, to store the chosen language id.
        /// </summary>
        private readonly ICommonService commonService;

        public SideMenuPageViewModel(ICatalogApiService catalogApiService,
                                     ICommonService commonService) : base(true)
        {
            this.catalogApiService = catalogApiService;
            this.commonService = commonService;

            // Starts on the menu tab, so the constructor builds the fixed menu below rather than
            // an empty category list.
            IsSelectedMenuOption = true;
            // Any culture whose two-letter code is not "en" counts as Romanian, so a "de" culture
            // would also set this to true.
            IsSelectedRomanianLanguage = LocalizationResourceManager.Current.CurrentCulture.TwoLetterISOLanguageName != "en";
            // Scales an 18-unit size by the screen's scaling factor. Convert.ToInt32 rounds halves
            // to even, so a factor of 2.0 gives 36 and a factor of 2.25 gives 40.5, which becomes
            // 40.
            CategoryImageSize = Convert.ToInt32(18 * Device.Info.ScalingFactor);
            // Must exist before FetchCategoriesAsync runs, because that method appends to it
            // rather than assigning it.
            Categories = new ObservableRangeCollection<CategoryModel>();

            // Fills SideMenuItems at once, so the bound list is populated before InitializeAsync
            // finishes fetching.
            InitializeMenuOptions();
        }

        /// <summary>
        /// Passed as the only argument of GetAllCategoriesAsync.
        /// </summary>
        private int CategoryImageSize { get; }
        /// <summary>
        /// Holds only categories flagged ShowOnHomePage. It is appended to and never cleared here.
        /// </summary>
        public ObservableRangeCollection<CategoryModel> Categories { get; set; }

        private bool isSelectedMenuOption;
        /// <summary>
        /// True means the menu tab is active and false means the categories tab. Only the two tab
        /// handlers and the constructor change it.
        /// </summary>
        public bool IsSelectedMenuOption
        {
            get => isSelectedMenuOption;
            set
            {
                isSelectedMenuOption = value;
                OnPropertyChanged();
            }
        }

        private bool isSelectedRomanianLanguage;
        public bool IsSelectedRomanianLanguage
        {
            get => isSelectedRomanianLanguage;
            set
            {
                isSelectedRomanianLanguage = value;
                OnPropertyChanged();
            }
        }

        private ObservableRangeCollection<SideMenuOptionModel> sideMenuItems;
        /// <summary>
        /// Always replaced with a new collection rather than edited in place, except for the
        /// contest insert, so the setter's change notification is what refreshes the view.
        /// </summary>
        public ObservableRangeCollection<SideMenuOptionModel> SideMenuItems
        {
            get => sideMenuItems;
            set
            {
                sideMenuItems = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each read of these command properties creates a new AsyncCommand. Menu entries keep
        /// whichever instance they read when the list was built.
        /// </summary>
        public IAsyncCommand RomanianLanguageCommand => new AsyncCommand(RomanianLanguagePressedAsync);

        public IAsyncCommand EnglishLanguageCommand => new AsyncCommand(EnglishLanguagePressedAsync);

        public IAsyncCommand MenuOptionCommand => new AsyncCommand(MenuOptionPressedAsync);

        public IAsyncCommand CategoriesOptionCommand => new AsyncCommand(CategoriesOptionPressedAsync);

        private IAsyncCommand AllProductsCommand => new AsyncCommand(AllProductsPressedAsync);

        private IAsyncCommand NewProductsCommand => new AsyncCommand(NewProductsPressedAsync);

        private IAsyncCommand PriceDiscountsCommand => new AsyncCommand(PriceDiscountsPressedAsync);

        private IAsyncCommand ChristmasSaleCommand => new AsyncCommand(ChristmasSalePressedAsync);

        private IAsyncCommand BrandsCommand => new AsyncCommand(BrandsPressedAsync);

        private IAsyncCommand ContestCommand => new AsyncCommand(ContestPressedAsync);

        private IAsyncCommand EventsCommand => new AsyncCommand(EventsPressedAsync);

        private IAsyncCommand StoresCommand => new AsyncCommand(StoresPressedAsync);

        private IAsyncCommand OurStoryCommand => new AsyncCommand(OurStoryPressedAsync);

        private IAsyncCommand ServiceCommand => new AsyncCommand(ServicePressedAsync);

        private IAsyncCommand EuropeanFundsCommand => new AsyncCommand(EuropeanFundsPressedAsync);

        private IAsyncCommand ContactCommand => new AsyncCommand(ContactPressedAsync);

        private IAsyncCommand ConnectCommand => new AsyncCommand(ConnectPressedAsync);

        private IAsyncCommand PrivacyPolicyCommand => new AsyncCommand(PrivacyPolicyPressedAsync);

        private IAsyncCommand ServicePolicyCommand => new AsyncCommand(ServicePolicyPressedAsync);

        private IAsyncCommand ReturnPolicyCommand => new AsyncCommand(ReturnPolicyPressedAsync);

        private IAsyncCommand TermsAndConditionsCommand => new AsyncCommand(TermsAndConditionsPressedAsync);

        private IAsyncCommand<CategoryModel> CategoryCommand => new AsyncCommand<CategoryModel>(CategoryPressedAsync);

        #region -- Overrides Definition --

        public override async Task InitializeAsync()
        {
            // Runs base initialization and the category fetch concurrently. FetchCategoriesAsync
            // catches its own exceptions, so a failed fetch still lets the rebuild below run.
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                FetchCategoriesAsync()
            });

            // Rebuilds the active tab after the fetch so that the categories tab shows the new
            // data. The menu names are also read again from AppResources under the current
            // culture.
            if (IsSelectedMenuOption) InitializeMenuOptions();
            else InitializeCategoriesOptions();
        }

        #endregion

        #region -- Private Helpers --

        private async Task RomanianLanguagePressedAsync()
        {
            // Closes the flyout before awaiting, so it hides even if the save below fails.
            MainPagesContainerPage.FlyoutPage.IsPresented = false;

            // Saves the language on the server and locally in parallel. If either save throws, the
            // exception propagates and the culture and flag below stay unchanged.
            await Task.WhenAll(new List<Task>
            {
                commonService.SetLanguageAsync(Defaults.RomanianLanguageId),
                SecureStorage.SetAsync(Defaults.CurrentLanguageCultureNameKey, "ro-RO")
            });

            // Switched only after both saves succeed. Names already copied into SideMenuItems stay
            // as they are until the list is rebuilt.
            LocalizationResourceManager.Current.CurrentCulture = new CultureInfo("ro-RO");
            IsSelectedRomanianLanguage = true;
        }

        private async Task EnglishLanguagePressedAsync()
        {
            MainPagesContainerPage.FlyoutPage.IsPresented = false;

            await Task.WhenAll(new List<Task>
            {
                commonService.SetLanguageAsync(Defaults.EnglishLanguageId),
                SecureStorage.SetAsync(Defaults.CurrentLanguageCultureNameKey, "en-US")
            });

            LocalizationResourceManager.Current.CurrentCulture = new CultureInfo("en-US");
            IsSelectedRomanianLanguage = false;
        }

        /// <summary>
        /// Does nothing when the menu tab is already active. Otherwise it builds the list before
        /// setting the flag.
        /// </summary>
        private Task MenuOptionPressedAsync()
        {
            if (IsSelectedMenuOption) return Task.CompletedTask;

            InitializeMenuOptions();
            IsSelectedMenuOption = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Mirror of MenuOptionPressedAsync: it does nothing when the categories tab is already
        /// active.
        /// </summary>
        private Task CategoriesOptionPressedAsync()
        {
            if (!IsSelectedMenuOption) return Task.CompletedTask;

            InitializeCategoriesOptions();
            IsSelectedMenuOption = false;

            return Task.CompletedTask;
        }

        private static async Task AllProductsPressedAsync()
        {
            // Marks the search-products tab as current before the products page is pushed.
            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;
            await MainPagesContainerPage.PushAsync(new ProductsPage(Defaults.AllProductsCategoryId));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task NewProductsPressedAsync()
        {
            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;
            // Uses the named newProducts flag instead of a category id.
            await MainPagesContainerPage.PushAsync(new ProductsPage(newProducts: true));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task PriceDiscountsPressedAsync()
        {
            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;
            await MainPagesContainerPage.PushAsync(new ProductsPage(Defaults.PriceDiscountsCategoryId));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task ChristmasSalePressedAsync()
        {
            // Yields null if nothing is stored under the key. The value is passed to the page
            // unchanged.
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.ChristmasSaleTopicId, accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task BrandsPressedAsync()
        {
            MainPagesContainerPage.CurrentNavigationBarPage = NavigationBarPage.SearchProducts;
            await MainPagesContainerPage.PushAsync(new BrandsPage());
        }

        private static async Task EventsPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new EventsPage());

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task ContestPressedAsync()
        {
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            // Takes the topic id from App rather than from Defaults.
            await MainPagesContainerPage.PushAsync(new TopicPage(App.ContestTopicId, accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task StoresPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new StoresPage());

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task OurStoryPressedAsync()
        {
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.OurStoryTopicId, accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task ServicePressedAsync()
        {
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.ServiceTopicId, accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task EuropeanFundsPressedAsync()
        {
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.EuropeanFundsTopicId, accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task ContactPressedAsync()
        {
            await MainPagesContainerPage.PushAsync(new ContactPage());

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task ConnectPressedAsync()
        {
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new ConnectPage(accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task PrivacyPolicyPressedAsync()
        {
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.PrivacyTopicId, accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task ServicePolicyPressedAsync()
        {
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.ServicePolicyTopicId, accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task ReturnPolicyPressedAsync()
        {
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.ReturnPolicyTopicId, accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task TermsAndConditionsPressedAsync()
        {
            var accessToken = await SecureStorage.GetAsync(Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.TermsAndConditionsTopicId, accessToken));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private static async Task CategoryPressedAsync(CategoryModel category)
        {
            // A null parameter is ignored.
            if (category == null) return;

            // Passes the category name along with the id.
            await MainPagesContainerPage.PushAsync(new ProductsPage(category.Id, category: category.Name));

            MainPagesContainerPage.FlyoutPage.IsPresented = false;
        }

        private async Task FetchCategoriesAsync()
        {
            // The shimmer is shown for the duration of the fetch and hidden in the finally block.
            IsVisibleShimmer = true;

            try
            {
                // Discards the first element of the returned tuple and uses only the category
                // list.
                var (_, categories) = await catalogApiService.GetAllCategoriesAsync(CategoryImageSize);

                // A null list returns early; the finally block still resets both flags.
                if (categories == null) return;
                // Keeps only categories with ShowOnHomePage set and copies just Id, Name and
                // ImageUrl into new CategoryModel objects. Each call adds to whatever the
                // collection already holds.
                Categories.AddRange(categories.Where(category => category.ShowOnHomePage)
                                              .Select(category => new CategoryModel
                                              {
                                                  Id = category.Id,
                                                  Name = category.Name,
                                                  ImageUrl = category.ImageUrl
                                              }));
            }
            catch (Exception exception)
            {
                // A CustomException's own message is shown; any other exception gets the generic
                // message.
                if (exception is CustomException customException) ToastNotificationService.ShortAlert(customException.Message);
                else ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                // Cleared in every outcome, including the early return, even though this method
                // never sets it.
                IsRefreshing = false;
                IsVisibleShimmer = false;
            }
        }

        private void InitializeMenuOptions()
        {
            // Builds the fixed entries in display order. Each Name is read from AppResources at
            // build time, so it reflects the culture active at that moment.
            SideMenuItems = new ObservableRangeCollection<SideMenuOptionModel>(new[]
            {
                new SideMenuOptionModel
                {
                    Icon = "\uf0c4",
                    Name = AppResources.AllProductsButton_SideMenuPage,
                    Command = AllProductsCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf49e",
                    Name = AppResources.NewProductsButton_SideMenuPage,
                    Command = NewProductsCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf559",
                    Name = AppResources.BrandsButton_SideMenuPage,
                    Command = BrandsCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf19d",
                    Name = AppResources.EventsButton_SideMenuPage,
                    Command = EventsCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf54e",
                    Name = AppResources.StoresButton_SideMenuPage,
                    Command = StoresCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf56b",
                    Name = AppResources.OurStoryButton_SideMenuPage,
                    Command = OurStoryCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf0ad",
                    Name = AppResources.ServiceButton_SideMenuPage,
                    Command = ServiceCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf153",
                    Name = AppResources.EuropeanFundsButton_SideMenuPage,
                    Command = EuropeanFundsCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf095",
                    Name = AppResources.ContactButton_SideMenuPage,
                    Command = ContactCommand
                },
                new SideMenuOptionModel
                {
                    Name = "Connect",
                    Command = ConnectCommand,
                    IsConnect = true
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf023",
                    Name = AppResources.PrivacyPolicyButton_SideMenuPage,
                    Command = PrivacyPolicyCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf132",
                    Name = AppResources.ServicePolicyButton_SideMenuPage,
                    Command = ServicePolicyCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf472",
                    Name = AppResources.ReturnPolicyButton_SideMenuPage,
                    Command = ReturnPolicyCommand
                },
                new SideMenuOptionModel
                {
                    Icon = "\uf15c",
                    Name = AppResources.TermsAndConditionsButton_SideMenuPage,
                    Command = TermsAndConditionsCommand
                }
            });
            // Index 4 follows All products, New products, Brands and Events, so the contest entry
            // lands just before Stores. The App flag is checked again on every rebuild.
            if (App.IsVisibleContestContent)
                SideMenuItems.Insert(4, new SideMenuOptionModel
                {
                    Icon = "\uf091",
                    Name = AppResources.ContestButton_SideMenuPage,
                    Command = ContestCommand
                });
        }

        /// <summary>
        /// Turns each cached category into an entry marked IsCategory, with its image URL as Icon.
        /// It uses CategoryCommand with the category as parameter instead of Command.
        /// </summary>
        private void InitializeCategoriesOptions()
        {
            var sideMenuOptions = Categories.Select(category => new SideMenuOptionModel
            {
                IsCategory = true,
                Icon = category.ImageUrl,
                Name = category.Name,
                CategoryCommand = CategoryCommand,
                CategoryCommandParameter = category
            })
                                            .ToList();

            // Takes a snapshot of Categories. Categories added later do not appear until this
            // method runs again.
            SideMenuItems = new ObservableRangeCollection<SideMenuOptionModel>(sideMenuOptions);
        }

        #endregion
    }
}
