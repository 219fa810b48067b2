/*
 * Xamarin.Forms page tied to PasswordChangePageViewModel through its generic base class; the
 * constructor loads the compiled XAML, then calls ResolveStatusBarHeight.
 */
using DalvoZo.Core.ViewModels.Account; using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using Xamarin.Forms.Xaml; using Point = Xamarin.Forms.Point; namespace DalvoZo.Core.Views.Account { 
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class PasswordChangePage : BaseContentPage<PasswordChangePageViewModel> {
		public PasswordChangePage()
		{
			InitializeComponent();
			// This runs after InitializeComponent, so every element declared in the XAML already
			// exists when it is called.
			ResolveStatusBarHeight();
		}
	}
}
