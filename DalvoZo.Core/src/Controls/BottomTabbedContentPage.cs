/*
 * Lays out a full-screen page from two children: a MainTabbedPage as the content and a
 * NavigationBarView pinned to the bottom above it. The constructor adds both to InternalChildren,
 * and OnAppearing later fixes the bar's spacing on iOS. The safe-area bottom inset measured there
 * is stored in App.BottomBarHeight, which the constructor reads, so pages built afterwards pick up
 * the inset from an earlier appearance.
 */
using DalvoZo.Core.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Device = Xamarin.Forms.Device;
using Page = Xamarin.Forms.Page;

namespace DalvoZo.Core.Controls
{
    public sealed class BottomTabbedContentPage : Page
    {
        public BottomTabbedContentPage()
        {
            Detail = new MainTabbedPage();

            Detail.Layout(new Rectangle(0, 0, 1, 1));
            // Added before the bar, so the bar comes later in the child order and draws over the
            // tabbed content.
            InternalChildren.Add(Detail);

            NavigationBar = new NavigationBarView
            {
                Padding = 0,
                VerticalOptions = LayoutOptions.End
            };

            NavigationBar.Layout(new Rectangle(0, 0, 1, 1));
            // Example: with a stored inset of 34 the bar is shifted down by 125.
            NavigationBar.TranslationY = 91 + App.BottomBarHeight;
            if (InternalChildren.Contains(NavigationBar))
            {
                InternalChildren.Remove(NavigationBar);
            }
            InternalChildren.Add(NavigationBar);
        }

        MainTabbedPage detail;

        public NavigationBarView NavigationBar { get; }

        public MainTabbedPage Detail
        {
            get => detail;
            private set
            {
                detail = value;
                OnPropertyChanged(nameof(Detail));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform != Device.iOS)
            {
                return;
            }

            var safeAreaInsets = On<iOS>().SafeAreaInsets();
            double iosBottome = Device.RuntimePlatform != Device.iOS ? 0.0 : safeAreaInsets.Bottom;
            App.BottomBarHeight = iosBottome;
            NavigationBar.Margin = new Thickness(0, 0, 0, iosBottome);
            // The background gets the opposite margin so it still reaches the screen edge.
            // Example: an inset of 34 gives the bar a bottom margin of 34 and its background -34.
            NavigationBar.BackgroundPath.Margin = new Thickness(0, 0, 0, iosBottome * -1);
        }
    }
}
