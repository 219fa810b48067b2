/*
 * Subclass of the Forms entry with no added behaviour.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Controls
{
    public sealed class BorderlessEntry : Entry
    {
        public BorderlessEntry()
        {

        }
    }
}
