/*
 * Code-behind for a full-screen stories page that shifts the progress bar below the status bar,
 * notch or safe area, and hides the status bar while the page is shown. On appearing it
 * initializes the bound view model, and on disappearing it stops the stories and restores the
 * status bar. On iOS, safe-area inset changes arrive through PropertyChanged and are added to a
 * top margin captured once. The constructor hands the view model the StoryImage element.
 */
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.Stories;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class StoriesPage
    {
        /// <summary>
        /// Top margin of ProgressBarContainer before any iOS safe-area inset is added, captured on
        /// the first inset change so later changes replace the inset rather than stack it: base 8
        /// with inset 44 gives 52, and a later inset of 0 gives 8 again.
        /// </summary>
        private double? _baseProgressBarTop;

        public StoriesPage()
        {
            var viewModel = BindingContext as StoriesPageViewModel;

            InitializeComponent();
            ResolveStatusBarHeight();

            PropertyChanged += PropertyChangedEvent;

            viewModel.StoryImage = StoryImage;
        }

        /// <summary>
        /// Adds App.StatusBarHeight to the existing top margin only on Android with a notch,
        /// otherwise adds zero; it runs after InitializeComponent so the margin set in XAML is
        /// kept.
        /// </summary>
        protected override void ResolveStatusBarHeight()
        {
            var marginTop = (App.AndroidHasNotch)
                ? new Thickness(0, App.StatusBarHeight, 0, 0)
                : new Thickness(0);

            ProgressBarContainer.Margin = new Thickness(
                ProgressBarContainer.Margin.Left,
                ProgressBarContainer.Margin.Top + marginTop.Top,
                ProgressBarContainer.Margin.Right,
                ProgressBarContainer.Margin.Bottom
            );
        }

        protected override async void OnAppearing()
        {
            if (BindingContext is BaseViewModel viewModel)
            {
                // Initializes on the first appearance, or on every appearance when the view model
                // allows multiple initializations.
                if (!viewModel.IsInitialized || viewModel.MultipleInitializations)
                {
                    await viewModel.InitializeAsync();
                }
            }

            var statusBarService = DependencyService.Get<IStatusBarService>();
            statusBarService.HideStatusBar(this);
            if (Device.RuntimePlatform == Device.iOS)
            {
                statusBarService.SetStatusBarTheme(Xamarin.CommunityToolkit.Effects.StatusBarStyle.DarkContent);
            }
            
            // On iOS the bottom margin also clears the bottom bar, so a BottomBarHeight of 34
            // gives 50.
            OpenButton.Margin = new Thickness(0, 0, 0, Device.RuntimePlatform == Device.iOS ? (App.BottomBarHeight + 16) : 16);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            (BindingContext as StoriesPageViewModel)?.StopStories();

            IStatusBarService statusBarService = DependencyService.Get<IStatusBarService>();

            // Android shows the status bar again, iOS makes it transparent, and other platforms
            // are left unchanged.
            Device.BeginInvokeOnMainThread(
                () =>
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            statusBarService.ShowStatusBar();
                            break;
                        case Device.iOS:
                            statusBarService.MakeTransparentStatusBar(this);
                            break;
                    }
                });
        }

        #region Events

        private void PropertyChangedEvent(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (args.PropertyName == Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsetsProperty.PropertyName)
                {
                    var marginTop = this.On<iOS>().SafeAreaInsets().Top;
                    if (_baseProgressBarTop == null)
                    {
                        _baseProgressBarTop = ProgressBarContainer.Margin.Top;
                    }
                    ProgressBarContainer.Margin = new Thickness(
                        ProgressBarContainer.Margin.Left,
                        _baseProgressBarTop.Value + marginTop,
                        ProgressBarContainer.Margin.Right,
                        ProgressBarContainer.Margin.Bottom
                    );
                }
            }
        }

        #endregion
    }
}
