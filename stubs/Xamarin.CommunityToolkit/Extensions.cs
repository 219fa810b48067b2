// Stand-in for Xamarin.CommunityToolkit (not served by NuGet): ShowPopupAsync.
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigableElementExtensions
    {
        /// <summary>Shows the popup over the element (on Popup.OpenPopups) and completes with the result passed to Dismiss.</summary>
        public static Task<object> ShowPopupAsync(this NavigableElement element, Popup popup) => popup.Show(element);
    }
}
