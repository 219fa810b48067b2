using System;
using Xamarin.Forms;

namespace DalvoZo.Core.Controls
{
    /// <summary>
    /// A native drop-down list (an Android Spinner through DropdownRenderer). It is a Picker, so
    /// ItemsSource and SelectedIndex (default -1, two-way) are the Picker's own properties.
    /// </summary>
    public sealed class Dropdown : Picker
    {
        public static readonly BindableProperty CustomWidthAdditionProperty =
            BindableProperty.Create(nameof(CustomWidthAddition), typeof(double), typeof(Dropdown), 0d);

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public double CustomWidthAddition
        {
            get => (double)GetValue(CustomWidthAdditionProperty);
            set => SetValue(CustomWidthAdditionProperty, value);
        }

        public void OnItemSelected(int position)
        {
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs { SelectedIndex = position });
        }
    }
}
