/*
 * Hands this page's ScrollViewContainer to the generic base page through the
 * GetScrollViewContainer override, as one part of a partial page class.
 */
#pragma warning disable XW0013 // Unable to resolve referenced name

using DalvoZo.Core.Base;
using DalvoZo.Core.Models.Services;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.RestManager;
using DalvoZo.Core.ViewModels.SideMenu;
using DalvoZo.Core.Views.Bookings;
using DalvoZo.Core.Views.StorePage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ServiceFormPage : BaseContentPage<ServiceFormPageViewModel>
    {
        /// <summary>
        /// The expression-bodied getter reads ScrollViewContainer on each access rather than
        /// caching it.
        /// </summary>
        public override ScrollView GetScrollViewContainer => ScrollViewContainer;
    }
}
