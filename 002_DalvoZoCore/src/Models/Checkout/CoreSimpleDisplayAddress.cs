namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreSimpleDisplayAddress : SimpleModel
{
    public string Value { get; set; }
    public string Text { get; set; }
    public string Name { get; set; }
    public string Address { get; set; }

    private bool isSelected;
    public bool IsSelected { get => isSelected; set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }

    private bool disabled;
    public bool Disabled { get => disabled; set { disabled = value; OnPropertyChanged(nameof(Disabled)); } }
}
