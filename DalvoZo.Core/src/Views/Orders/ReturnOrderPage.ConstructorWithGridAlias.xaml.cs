/*
 * Gives the XAML-compiled return order page its parameterless constructor, which builds the layout
 * declared in markup.
 */
using DalvoZo.Core.Controls;
using DalvoZo.Core.Models;
using DalvoZo.Core.Models.Annotations;
using DalvoZo.Core.Models.GuestReturnRequest;
using DalvoZo.Core.Models.Response;
using DalvoZo.Core.Services;
using DalvoZo.Core.ViewModels.Orders;
using DalvoZo.Core.Views.Explore;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Grid = Xamarin.Forms.Grid;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ReturnOrderPage : BaseContentPage<ReturnOrderPageViewModel>
    {
        public ReturnOrderPage()
        {
            // Creates the elements declared in the page's XAML; named elements stay null until
            // this runs, so any later constructor code must come after it.
            InitializeComponent();
        }
    }
}
