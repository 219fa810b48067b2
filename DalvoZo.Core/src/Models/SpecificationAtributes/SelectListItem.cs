/*
 * One option of a select list: its disabled and selected flags, display text and value. Every
 * setter raises PropertyChanged, even when the value is unchanged.
 */
namespace DalvoZo.Core.Models.SpecificationAtributes;

public sealed class SelectListItem : SimpleModel
{
    private bool disabled;
    public bool Disabled { get => disabled; set { disabled = value; OnPropertyChanged(nameof(Disabled)); } }

    private bool selected;
    public bool Selected { get => selected; set { selected = value; OnPropertyChanged(nameof(Selected)); } }

    private string text;
    public string Text { get => text; set { text = value; OnPropertyChanged(nameof(Text)); } }

    private string value;
    /// <summary>
    /// In the setter, the implicit value parameter hides the field, so the field is written as
    /// this.value.
    /// </summary>
    public string Value { get => value; set { this.value = value; OnPropertyChanged(nameof(Value)); } }
}
