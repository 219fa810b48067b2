/*
 * Parses text into a Color with one shared ColorTypeConverter; blank text, or text it rejects with
 * InvalidOperationException, gives Color.Default.
 */
using System;
using Xamarin.Forms;

namespace DalvoZo.Core.Mapping
{
    public static class ColorConvert
    {
        private static readonly ColorTypeConverter converter = new ColorTypeConverter();

        public static Color FromString(string color)
        {
            if (string.IsNullOrWhiteSpace(color))
                return Color.Default;

            try
            {
                return (Color)converter.ConvertFromInvariantString(color.Trim());
            }
            catch (InvalidOperationException)
            {
                return Color.Default;
            }
        }
    }
}
