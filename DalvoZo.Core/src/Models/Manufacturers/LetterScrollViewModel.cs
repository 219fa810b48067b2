/*
 * Pairs a letter with a Xamarin.Forms ScrollView reference.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Manufacturers;

public sealed class LetterScrollViewModel : SimpleModel
{
    public string Letter { get; set; }
    public ScrollView ScrollView { get; set; }
}
