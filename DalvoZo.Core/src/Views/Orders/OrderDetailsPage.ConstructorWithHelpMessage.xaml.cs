/*
 * Order details page, compiled from XAML and typed to its view model through the generic base
 * page; its constructor sets a help message identifier.
 */
using DalvoZo.Core.Common.Bases;
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {
        public OrderDetailsPage()
        {
            // Assigned before InitializeComponent, so the identifier is already set while the
            // XAML-defined content is built.
            this.TokenizeXamlHelpMessageId = "7d2be796-5b9c-4c1b-9338-42b8baf67f26";
            InitializeComponent();
        }
    }
}
