using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.ViewModels.Account;
using DalvoZo.Core.Views.Base;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CustomerAddressesPage : BaseContentPage<CustomerAddressesPageViewModel>
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Grid PageGrid;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Grid NavigationBar;

        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CustomerAddressesPage));
            PageGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<Grid>(this, "PageGrid");
            NavigationBar = global::Xamarin.Forms.NameScopeExtensions.FindByName<Grid>(this, "NavigationBar");
        }
    }
}
