/*
 * Partner details page that passes the given partner id to its view model before loading its XAML
 * layout.
 */
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class PartnerDetailsPage : BaseContentPage<PartnerDetailPageViewModel>
	{
		/// <summary>
		/// BindingContext must already hold a PartnerDetailPageViewModel before InitializeComponent
		/// runs, or the cast throws.
		/// </summary>
		public PartnerDetailsPage(int partnerId)
		{
			((PartnerDetailPageViewModel)BindingContext).PartnerId = partnerId;
			InitializeComponent();
			ResolveStatusBarHeight();
		}
	}
}
