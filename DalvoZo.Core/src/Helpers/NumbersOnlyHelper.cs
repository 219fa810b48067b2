using System.Text.RegularExpressions;

namespace DalvoZo.Core.Helpers
{
    public static class NumbersOnlyHelper
    {
        /// <summary>
        /// The last number in the text, e.g. the size suffix of a thumbnail url ("…_210.jpeg" → 210); 0 if none.
        /// </summary>
        public static int OnlyNumbers(string text)
        {
            var match = Regex.Match(text ?? string.Empty, @"\d+(?=\D*$)");
            return match.Success && int.TryParse(match.Value, out var number) ? number : 0;
        }
    }
}
