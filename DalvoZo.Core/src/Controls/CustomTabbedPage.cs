/*
 * Subclass of the Forms tabbed page with no added behaviour.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Controls
{
    public class CustomTabbedPage : TabbedPage
    {
        public CustomTabbedPage()
        {
        }
    }
}
