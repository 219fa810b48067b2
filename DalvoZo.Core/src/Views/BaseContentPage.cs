/*
 * Base for full-screen pages that resolves the page's view model from the dependency-injection
 * container at construction, binds it, hides the navigation bar and starts the view model's
 * asynchronous initialization on appearance. Subclasses can also call ResolveStatusBarHeight to
 * push a named custom bar below the status bar.
 */
using DalvoZo.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DalvoZo.Core.Infrastructure.DependencyInjection;

namespace DalvoZo.Core.Views
{
    public abstract class BaseContentPage<T> : ContentPage where T : BaseViewModel
    {
        protected BaseContentPage()
        {
            T viewModel;
            // The resolved view model outlives this using block as the page's BindingContext.
            using (Container.BeginLifetimeScope())
            {
                viewModel = Resolve<T>();
            }

            this.BindingContext = viewModel;

            // The default navigation bar is hidden, so pages supply their own, sized by
            // ResolveStatusBarHeight.
            NavigationPage.SetHasNavigationBar(this, false);

            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS only, bottom padding keeps content clear of the bottom bar.
                Padding = new Thickness(0, 0, 0, App.BottomBarHeight);
            }
        }

        /// <summary>
        /// Does nothing unless both the elements named "NavigationBar" and "PageGrid" exist and are
        /// Grids. With a StatusBarHeight of 20, the bar gets 20 top padding and the first row
        /// becomes 70 high, the rest taking the remaining space.
        /// </summary>
        protected virtual void ResolveStatusBarHeight()
        {
            if (FindByName("NavigationBar") is
                Grid navigationBar &&
                FindByName("PageGrid") is Grid pageGrid)
            {
                navigationBar.Padding = new Thickness(0, App.StatusBarHeight, 0, 0);
                pageGrid.RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition
                    {
                        Height = 50 + App.StatusBarHeight
                    },
                    new RowDefinition
                    {
                        Height = GridLength.Star
                    }
                };
            }
        }

        /// <summary>
        /// async void lifecycle override: InitializeAsync runs on first appearance, and again on
        /// every appearance when MultipleInitializations is set.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!(BindingContext is BaseViewModel baseViewModel))
            {
                return;
            }

            if (baseViewModel.IsInitialized && !baseViewModel.MultipleInitializations)
            {
                return;
            }

            await baseViewModel.InitializeAsync();
        }
    }
}
