/*
 * Navigation bar view for NavigationBarViewModel that exposes its background shape through a
 * read-only property set once in the constructor.
 */
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class NavigationBarView : BaseContentView<NavigationBarViewModel>
	{
		public NavigationBarView()
		{
			InitializeComponent();
			// Assigned after InitializeComponent loads the XAML, so Path refers to the loaded
			// element.
			BackgroundPath = Path;
        }
        public Path BackgroundPath { get; }
	}
}
