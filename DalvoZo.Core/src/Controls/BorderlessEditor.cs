/*
 * Subclasses the Forms editor so every text change invalidates its measure, letting layout resize
 * it as content grows or shrinks.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Controls
{
    public sealed class BorderlessEditor : Editor
    {
        public BorderlessEditor()
        {
            TextChanged += EditorTextChanged;
        }

        void EditorTextChanged(object sender, TextChangedEventArgs e)
        {
            InvalidateMeasure();
        }
    }
}
