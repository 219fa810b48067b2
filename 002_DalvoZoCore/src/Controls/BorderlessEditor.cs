using Xamarin.Forms;

namespace DalvoZo.Core.Controls
{
    public sealed class BorderlessEditor : Editor
    {
        public BorderlessEditor()
        {
            TextChanged += ExtendableEditor_TextChanged;
        }

        void ExtendableEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            InvalidateMeasure();
        }
    }
}
