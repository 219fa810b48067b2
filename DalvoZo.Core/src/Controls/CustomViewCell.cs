/*
 * A view cell that stores a selected-item background colour as a two-way bindable property. It
 * defaults to Color.Default and is only stored here, not applied.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Controls
{
    public sealed class CustomViewCell : ViewCell
    {
        static readonly BindableProperty SelectedItemBackgroundColorProperty;

        public Color SelectedItemBackgroundColor
        {
            get
            {
                return (Color)GetValue(SelectedItemBackgroundColorProperty);
            }

            set
            {
                SetValue(SelectedItemBackgroundColorProperty, value);
            }
        }

        /// <summary>
        /// Creates the property before any instance can read or write it through the accessor.
        /// </summary>
        static CustomViewCell()
        {
            SelectedItemBackgroundColorProperty = BindableProperty.Create(nameof(SelectedItemBackgroundColor), typeof(Color), typeof(CustomViewCell), Color.Default, BindingMode.TwoWay);
        }
    }
}
