/*
 * One selectable attribute value in a filter, with a value id, name and color-squares RGB text.
 * Its state, selection and color notify bindings on every set.
 */
using DalvoZo.Core.ApiClient.Domain.AjaxFilter;
using Xamarin.Forms;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class AttributeFilterItemModel : SimpleModel
{
    public int ValueId { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// This is text, while Color below is a Xamarin.Forms Color, and this class converts neither
    /// into the other.
    /// </summary>
    public string ColorSquaresRgb { get; set; }

    private FilterItemState filterItemState;
    public FilterItemState FilterItemState { get => filterItemState; set { filterItemState = value; OnPropertyChanged(nameof(FilterItemState)); } }

    private bool selected;
    public bool Selected { get => selected; set { selected = value; OnPropertyChanged(nameof(Selected)); } }

    private Color color;
    public Color Color { get => color; set { color = value; OnPropertyChanged(nameof(Color)); } }
}
