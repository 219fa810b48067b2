/*
 * Backs a resource dictionary defined in XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class Colors : ResourceDictionary
    {
        /// <summary>
        /// InitializeComponent fills this dictionary with the entries declared in its markup.
        /// </summary>
        public Colors() => InitializeComponent();
    }
}
