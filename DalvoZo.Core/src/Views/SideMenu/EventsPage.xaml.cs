/*
 * Events page whose layout comes from compiled XAML, typed to EventsPageViewModel through its base
 * page.
 */
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class EventsPage : BaseContentPage<EventsPageViewModel>
    {
        public EventsPage()
        {
            InitializeComponent();
            // Called after InitializeComponent, so the elements declared in XAML already exist.
            ResolveStatusBarHeight();
        }
    }
}
