using DalvoZo.Core.Domain;
using Xamarin.CommunityToolkit.Converters;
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

			// XamlC cannot fill the converter's IList<Enum> TrueValues, so these two are added here.
			Add("CurrencyPositionToBoolConverter", new EnumToBoolConverter { TrueValues = { CurrencyPosition.End } });
			Add("CurrencyPositionToInvertedBoolConverter", new MultiConverter
			{
				new EnumToBoolConverter { TrueValues = { CurrencyPosition.End } },
				new InvertedBoolConverter()
			});
		}
	}
}
