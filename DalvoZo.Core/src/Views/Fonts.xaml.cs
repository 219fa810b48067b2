/*
 * Backs a second resource dictionary, also defined in build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class Fonts : ResourceDictionary
    {
        /// <summary>
        /// The entries exist only after InitializeComponent loads them from the markup.
        /// </summary>
        public Fonts() => InitializeComponent();
    }
}
