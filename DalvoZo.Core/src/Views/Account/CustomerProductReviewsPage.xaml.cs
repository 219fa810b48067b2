/*
 * Code-behind for a compiled XAML page typed to its reviews view model, which builds its layout
 * from XAML and resolves styles from page resources before application resources.
 */
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.ViewModels.Account;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerProductReviewsPage : BaseContentPage<CustomerProductReviewsPageViewModel>
    {
        public CustomerProductReviewsPage()
        {
            InitializeComponent();
        }

        private Style GetStyle(string key)
        {
            // Page resources are checked first, so a page-level style overrides an application
            // style with the same key.
            if (Resources.TryGetValue(key, out object value))
                return (Style)value;

            // Fallback indexer lookup throws when the key is absent here too.
            return (Style)Application.Current.Resources[key];
        }
    }
}
