/*
 * Parses a trimmed hex color; null or blank input gives Color.Default.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Mapping
{
    public static class ColorExtensions
    {
        public static Color FromHex(string hex)
        {
            return string.IsNullOrWhiteSpace(hex) ? Color.Default : Color.FromHex(hex.Trim());
        }
    }
}
