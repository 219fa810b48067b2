/*
 * Shows the billing-address page and passes an optional subscription id to its view model before
 * the XAML layout is built.
 */
using Xamarin.Forms.Xaml;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Common
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public sealed partial class ConnectBillingAddressPage : BaseContentPage<ConnectBillingAddressPageViewModel>
  {
    /// <summary>
    /// The cast requires BindingContext to already hold this view model; a null id is stored as
    /// null.
    /// </summary>
    public ConnectBillingAddressPage(int? subscriptionId = null)
    {
      ((ConnectBillingAddressPageViewModel)BindingContext).SubscriptionId = subscriptionId;
      InitializeComponent();
      ResolveStatusBarHeight();
    }
  }
}
