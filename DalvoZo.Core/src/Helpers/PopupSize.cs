using Xamarin.Forms;

namespace DalvoZo.Core.Helpers
{
    /// <summary>
    /// Sizes for toolkit popups (Popup.Size), set from XAML with x:Static.
    /// </summary>
    public static class PopupSize
    {
        public static Size Medium => new Size(320, 300);
    }
}
