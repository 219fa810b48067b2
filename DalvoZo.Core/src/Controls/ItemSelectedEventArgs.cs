/*
 * Event args that report the index of a selected item.
 */
using System;

namespace DalvoZo.Core.Controls
{
    public sealed class ItemSelectedEventArgs : EventArgs
    {
        public int SelectedIndex { get; set; }
    }
}
