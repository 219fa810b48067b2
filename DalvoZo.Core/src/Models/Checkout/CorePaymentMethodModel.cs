/*
 * Describes one payment option; LogoUrl and IsSelected notify, so setting them after binding
 * updates the view, while the rest are plain.
 */
namespace DalvoZo.Core.Models.Checkout;

public sealed class CorePaymentMethodModel : SimpleModel
{
    public string PaymentMethodSystemName { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Fee { get; set; }

    private string logoUrl;
    public string LogoUrl { get => logoUrl; set { logoUrl = value; OnPropertyChanged(nameof(LogoUrl)); } }

    /// <summary>
    /// Setting IsSelected does not clear other methods' flags; keeping a single selection is up to
    /// the caller.
    /// </summary>
    private bool isSelected;
    public bool IsSelected { get => isSelected; set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
}
