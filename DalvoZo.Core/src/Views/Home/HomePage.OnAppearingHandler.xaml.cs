/*
 * Runs the home page's appearance logic. It initializes the view model when needed, then reapplies
 * the status bar backdrop, navigation bar height and status bar style from the current scroll
 * position. If a flag asks for it, it scrolls back to the top once.
 */
using System;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Home;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Home
{
    public partial class HomePage
    {
        protected override async void OnAppearing()
        {
            #region [- Notificar ViewModel da aparição da page -]
            
            // Initialization runs on the first appearance, or on every appearance when the view
            // model allows multiple initializations.
            if (BindingContext is BaseViewModel viewModel && (!viewModel.IsInitialized || viewModel.MultipleInitializations))
                await viewModel.InitializeAsync();

            #endregion

            #region [- Scroll events -]

            // StatusBarBackgound
            AbsoluteLayout.SetLayoutBounds(StatusBarBackgound, new Xamarin.Forms.Rectangle(0, 0, Device.Info.PixelScreenSize.Width, App.StatusBarHeight));

            // Cálculo do quanto a tela foi scrolled comparado com status bar height e limitando o resultado entre 0 e 1
            var visibility = (Device.RuntimePlatform == "Android" ? HomePageScrollView.ScrollY : HomePageScrollView.ScrollY + App.StatusBarHeight) / App.StatusBarHeight;
            visibility = visibility > 1 ? 1 : visibility < 0 ? 0 : visibility;
            
            StatusBarBackgound.BackgroundColor = new Color(255, 255, 255, visibility);

            // Navigationbar
            AbsoluteLayout.SetLayoutBounds(NavigationBar, new Xamarin.Forms.Rectangle(0, 0, 1, 46 + App.StatusBarHeight + visibility * 10));
            
            // StatusBarStyle
            statusBarService.SetStatusBarTheme(visibility <= 0.5 && App.UrlRecord == null ? Xamarin.CommunityToolkit.Effects.StatusBarStyle.DarkContent : Xamarin.CommunityToolkit.Effects.StatusBarStyle.LightContent);

            // Scroll to top flag
            if (IsScrollToTopEnabled
                && !(Device.RuntimePlatform == Device.Android && HomePageScrollView.ScrollY <= 0)
                && !(Device.RuntimePlatform == Device.iOS && HomePageScrollView.ScrollY <= -App.StatusBarHeight))
            {
                // -StatusBarHeight is the iOS top, the same bound checked above. The flag is
                // cleared on both branches, so each request is used only once.
                await HomePageScrollView.ScrollToAsync(0, -App.StatusBarHeight, true);
                IsScrollToTopEnabled = false;
            }
            else
                IsScrollToTopEnabled = false;

            #endregion
        }
    }
}
