using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class Styles : ResourceDictionary
	{
		public Styles ()
		{
			// Loads the XAML-declared styles; without it the dictionary stays empty.
			InitializeComponent ();
		}
	}
}
