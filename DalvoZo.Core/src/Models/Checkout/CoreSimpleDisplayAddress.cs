/*
 * Describes one address entry in a picker; Value and Text are plain, while Name, Address,
 * IsSelected and Disabled notify, so later changes reach bound views.
 */
namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreSimpleDisplayAddress : SimpleModel
{
    public string Value { get; set; }
    public string Text { get; set; }

    private string name;
    public string Name { get => name; set { name = value; OnPropertyChanged(nameof(Name)); } }

    private string address;
    public string Address { get => address; set { address = value; OnPropertyChanged(nameof(Address)); } }

    private bool isSelected;
    public bool IsSelected { get => isSelected; set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }

    /// <summary>
    /// Disabled does not stop IsSelected from being set; the model accepts an entry that is both
    /// selected and disabled.
    /// </summary>
    private bool disabled;
    public bool Disabled { get => disabled; set { disabled = value; OnPropertyChanged(nameof(Disabled)); } }
}
