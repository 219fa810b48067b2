/*
 * Sizes the home page layout to the screen and makes it react to scrolling and to slide taps. The
 * scroll handler fades in a white backdrop behind the status bar, grows the navigation bar, and
 * switches the status bar style when the fade crosses halfway. Tapping a slider image can scroll
 * the page to a named element. IsScrollToTopEnabled is set when the page is left for another tab
 * and is read by OnAppearing.
 */
using System;
using System.Linq;

using DalvoZo.Core.Controls;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels.Home;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class HomePage : BaseContentPage<HomePageViewModel>
    {
        private readonly IStatusBarService statusBarService;

        public HomePage()
        {
            InitializeComponent();

            ResolveStatusBarHeight();

            // The top carousel is square, with its height equal to the screen width. Each banner
            // slider uses the width less 32, divided by 2.6; for example, a width of 392 gives
            // about 138.5.
            HomePageTopBannersCarousel.HeightRequest = Device.Info.ScaledScreenSize.Width;
            BannerHomepage1AnywhereSlider.HeightRequest = (Device.Info.ScaledScreenSize.Width - 32) / 2.6; //preserve aspect ratio 16 / 6
            BannerHomepage2AnywhereSlider.HeightRequest = (Device.Info.ScaledScreenSize.Width - 32) / 2.6; //preserve aspect ratio 16 / 6
            BannerHomepage3AnywhereSlider.HeightRequest = (Device.Info.ScaledScreenSize.Width - 32) / 2.6; //preserve aspect ratio 16 / 6
            // These two sliders are square, with a side equal to the width less 32.
            Homepage1AnywhereSlider.HeightRequest = Device.Info.ScaledScreenSize.Width - 32;
            Homepage2AnywhereSlider.HeightRequest = Device.Info.ScaledScreenSize.Width - 32;

            statusBarService = DependencyService.Get<IStatusBarService>();
        }

        public bool IsScrollToTopEnabled { get; set; }

        protected override void ResolveStatusBarHeight()
        {
            // The bar is 46 plus the status bar height tall, and the top padding set below keeps
            // its content out from under the status bar.
            AbsoluteLayout.SetLayoutBounds(NavigationBar, new Rectangle(0D, 0D, 1D, 46D + App.StatusBarHeight));

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The top pictures on iOS overflow the screen so avoid the overflow by changing the margins of the top pictures frame
                HomePageTopSlidersFrame.Margin = new Thickness(0D, -App.StatusBarHeight, 0D, 18D);
            }

            NavigationBar.Padding = new Thickness(0D, App.StatusBarHeight, 0D, 0D);
        }

        protected override void OnDisappearing()
        {
            // Leaving for another bottom tab requests a scroll to the top on the next appearance.
            // Other navigation keeps the scroll position.
            if (MainPagesContainerPage.CurrentNavigationBarPage != NavigationBarPage.Home)
            {
                IsScrollToTopEnabled = true;
            }

            // LightContent is set on leaving, whatever the scroll position.
            statusBarService.SetStatusBarTheme(StatusBarStyle.LightContent);

            base.OnDisappearing();
        }

        /// <summary>
        /// Finds the slide that the tapped image belongs to by testing whether the image source
        /// text contains each slide's MobileImageUrl. It checks the top sliders first, then banners
        /// 1 to 3, then home sliders 1 and 2, and the first match wins.
        /// </summary>
        private async void SlidePressedAsync(object sender, EventArgs e)
        {
            // Get the slide action from anywhere slider
            if (!(sender is Image image))
            {
                return;
            }

            var clickedImageInnerText = image.Source.ToString();
            var viewModel = (HomePageViewModel)BindingContext;

            var slideByAnywhereSlider = viewModel.HomepageTopAnywhereSliders?.FirstOrDefault(slide => clickedImageInnerText.Contains(slide.MobileImageUrl));
            slideByAnywhereSlider = slideByAnywhereSlider
                ?? (viewModel.BannerHomepage1AnywhereSlider?.MobileImageUrl is string bannerSlider1MobileImageUrl
                    && clickedImageInnerText.Contains(bannerSlider1MobileImageUrl) ? viewModel.BannerHomepage1AnywhereSlider : null)
                ?? (viewModel.BannerHomepage2AnywhereSlider?.MobileImageUrl is string bannerSlider2MobileImageUrl
                    && clickedImageInnerText.Contains(bannerSlider2MobileImageUrl) ? viewModel.BannerHomepage2AnywhereSlider : null)
                ?? (viewModel.BannerHomepage3AnywhereSlider?.MobileImageUrl is string bannerSlider3MobileImageUrl
                    && clickedImageInnerText.Contains(bannerSlider3MobileImageUrl) ? viewModel.BannerHomepage3AnywhereSlider : null)
                ?? (viewModel.Homepage1AnywhereSlider?.MobileImageUrl is string homepage1AnywhereSliderImageUrl
                    && clickedImageInnerText.Contains(homepage1AnywhereSliderImageUrl) ? viewModel.Homepage1AnywhereSlider : null)
                ?? (viewModel.Homepage2AnywhereSlider?.MobileImageUrl is string homepage2AnywhereSliderImageUrl
                    && clickedImageInnerText.Contains(homepage2AnywhereSliderImageUrl) ? viewModel.Homepage2AnywhereSlider : null);

            // Only a SlideTo action whose TargetUrl is the name of an element on this page
            // scrolls, and it centres that element. Anything else is ignored.
            if (!(slideByAnywhereSlider is AnywhereSliderModel anywhereSlider)
                || anywhereSlider.SlideAction?.Action != Domain.Action.SlideTo
                || !(FindByName(slideByAnywhereSlider.SlideAction?.TargetUrl) is Element slideTargetElement))
            {
                return;
            }

            await HomePageScrollView.ScrollToAsync(slideTargetElement, ScrollToPosition.Center, true);
        }

        private void HomePageScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            // The previous alpha is read first so that the style changes only when the value
            // crosses 0.5. For example, on Android with a bar of 24, ScrollY 18 gives 0.75: the
            // backdrop becomes 75% white, the bar 46 + 24 + 7.5 = 77.5 tall, and a previous alpha
            // of 0.3 means the style switches to DarkContent.
            var previousStatusBarBackgroundColorAlpha = StatusBarBackgound.BackgroundColor.A;

            var scrollIntensity = (Device.RuntimePlatform == Device.Android ? e.ScrollY : e.ScrollY + App.StatusBarHeight) / App.StatusBarHeight;
            scrollIntensity = scrollIntensity > 1D ? 1D : scrollIntensity < 0D ? 0D : scrollIntensity;
            StatusBarBackgound.BackgroundColor = new Color(255D, 255D, 255D, scrollIntensity);

            AbsoluteLayout.SetLayoutBounds(NavigationBar, new Rectangle(0D, 0D, 1D, 46D + App.StatusBarHeight + scrollIntensity * 10));

            if ((previousStatusBarBackgroundColorAlpha >= 0.5 && scrollIntensity >= 0.5) || (previousStatusBarBackgroundColorAlpha < 0.5 && scrollIntensity < 0.5))
            {
                return;
            }

            statusBarService.SetStatusBarTheme(scrollIntensity <= 0.5D ? StatusBarStyle.LightContent : StatusBarStyle.DarkContent);
        }
    }
}
