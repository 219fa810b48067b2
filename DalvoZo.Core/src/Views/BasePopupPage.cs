/*
 * Base for popups built like BaseContentPage, except that the bottom padding applies on every
 * platform, not just iOS. OnAppearing uses the negated form of the page's test, so initialization
 * runs on first appearance or every time when MultipleInitializations is set.
 */
using DalvoZo.Core.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DalvoZo.Core.Infrastructure.DependencyInjection;

namespace DalvoZo.Core.Views
{
    public abstract class BasePopupPage<T> : PopupPage where T : BaseViewModel
    {
        protected BasePopupPage()
        {
            T viewModel;
            using (Container.BeginLifetimeScope())
            {
                viewModel = Resolve<T>();
            }

            this.BindingContext = viewModel;

            NavigationPage.SetHasNavigationBar(this, false);

            Padding = new Thickness(0, 0, 0, App.BottomBarHeight);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!(BindingContext is BaseViewModel baseViewModel))
            {
                return;
            }

            // Same as "not (initialized and single-use)": a reused popup whose view model is
            // already initialized skips InitializeAsync.
            if (!baseViewModel.IsInitialized || baseViewModel.MultipleInitializations)
            {
                await baseViewModel.InitializeAsync();
            }
        }
    }
}
