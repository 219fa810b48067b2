using DalvoZo.Core.ViewModels.Home;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class HomePage : BaseContentPage<HomePageViewModel>
    {
        public HomePage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
            ScrollView = ScrollViewContent;

            CenterGreetingLabel();

            ApplyAppropriateProfileImageSize(ProfileImageLayout);

            HomeProductsListView.Margin = new Thickness(0, 0, 0, TabBarMargin + (CustomizationConstants.Current.BottomNavigationAppearance != CustomizationConstants.BottomNavigationAppearanceTypes.Hands ? 20 : 0));

            HomeOffersView.Margin = new Thickness
            {
                // Don't add extra spacing in this situation because we actually
                // don't want the user to be able to see a huge gap between the
                // collection view and the tab bar here.
                Bottom = TabBarMargin
            };

            HomeScheduledEventsListView.Margin = new Thickness(0, 0, 0, TabBarMargin);

            AppDisabledDisplayFrame.Margin = new Thickness
            {
                Bottom = TabBarMargin,
            };
            SectionLockedDisplayFrame.Margin = new Thickness
            {
                Bottom = TabBarMargin
            };
            DayBasedEventsDisplayFrame.Margin = new Thickness
            {
                Bottom = TabBarMargin
            };

            ExpiredMembershipDisplayFrame.Margin = new Thickness
            {
                Bottom = TabBarMargin,
            };
            ExpiredMonthlyMembershipDisplayFrame.Margin = new Thickness
            {
                Bottom = TabBarMargin
            };
            ExpiredYearlyMembershipDisplayFrame.Margin = new Thickness
            {
                Bottom = TabBarMargin
            };
            
            NextOrderDisplayFrame.Margin = new Thickness
            {
                Bottom = TabBarMargin,
            };
            
            PendingPickupOrdersDisplayFrame.Margin = new Thickness
            {
                Bottom = TabBarMargin
            };
        }

        protected override async Task ApplyTheme()
        {
            base.ApplyTheme();

            await CategoriesView.InitializeAsync();

            CategoriesView.TranslationX = 0;

            if (ScrollView.ScrollY <= 0 && CustomizationConstants.Current.BottomNavigationAppearance != CustomizationConstants.BottomNavigationAppearanceTypes.Hands)
            {
                AnimateAppearanceOfCategories();
            }
            // On some manufacturers the home page is not able to be set
            // correctly, so we animate it in Apply Theme since it's the
            // last method called when the app is deemed ready.
            // We don't need to do this with the immersive classic since
            // it doesn't have the scrolling slide thing going on. In fact,
            // it makes the page appear to be shorter than it actually is.
            if (CustomizationConstants.Current.BottomNavigationAppearance != CustomizationConstants.BottomNavigationAppearanceTypes.Hands)
            {
                await Dispatcher.DispatchAsync(AnimateHomePageForAppOpening);
            }
            else
            {
                CategoriesView.IsVisible = true;
                CategoriesView.Margin = new Thickness(0, -20, 0, 0);
                var weeklyDiscountsGlobalView = HomeOffersView.ContentTemplate.CreateContent() as GlobalView;
                if (BindingContext is HomePageViewModel homePageViewModel)
                {
                    HomeOffersView.ItemsSource = new[] { homePageViewModel.WeeklyDiscountsGlobalViewModel };
                    weeklyDiscountsGlobalView.BindingContext = homePageViewModel.WeeklyDiscountsGlobalViewModel;
                    weeklyDiscountsGlobalView.InitializeComponent();
                }
            }
        }
    }
}
