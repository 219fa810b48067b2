/*
 * Subclass of the Forms collection view with no added behaviour.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Controls
{
    public sealed class CustomCollectionView : CollectionView
    {
        public CustomCollectionView()
        {

        }
    }
}
