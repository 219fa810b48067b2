/*
 * Builds the search popup page from its XAML, which is compiled at build time.
 */
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class SearchPopupPage : BasePopupPage<SearchPopupViewModel>
    {
        public SearchPopupPage()
        {
            // Controls declared in the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
