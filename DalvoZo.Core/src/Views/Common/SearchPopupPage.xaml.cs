/*
 * Shows the search popup with its frame below the status bar, moved down by up to 10 units
 * according to how far the home page was scrolled. It focuses the search box each time it appears.
 */
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class SearchPopupPage : BasePopupPage<SearchPopupViewModel>
	{
		public double HomePageScrollY { get; set; }

		public SearchPopupPage(double homePageScrollY)
		{
			HomePageScrollY = homePageScrollY;
			InitializeComponent();
			ResolveStatusBarHeight();
		}

		private void ResolveStatusBarHeight()
		{
			// On iOS the status bar height is added to the scroll before dividing. For example, on
			// Android with a bar of 24 and a scroll of 12, progress is 0.5 and the top margin is 6
			// + 24 + 5 = 35.
			double scroll = Device.RuntimePlatform == Device.Android ? HomePageScrollY : (HomePageScrollY + App.StatusBarHeight);
			double scrollProgress = scroll / App.StatusBarHeight;
			scrollProgress = scrollProgress > 1 ? 1 : scrollProgress < 0 ? 0 : scrollProgress;
			PopupFrame.Margin = new Thickness(16, 6 + App.StatusBarHeight + scrollProgress * 10, 16, 16);
		}

		protected override async void OnAppearing()
		{
			if (!(BindingContext is BaseViewModel vm))
				return;

			if (vm.IsInitialized == false || vm.MultipleInitializations)
				await vm.InitializeAsync();

			SearchEntry.Focus();
		}
	}
}
