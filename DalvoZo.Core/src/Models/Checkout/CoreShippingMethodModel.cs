/*
 * Describes one shipping option, with its fee both as text and as a PriceModel.
 */
using DalvoZo.Core.Models.Products;

namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreShippingMethodModel : SimpleModel
{
    public string ShippingRateComputationMethodSystemName { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Fee { get; set; }
    public PriceModel FeeValue { get; set; }

    /// <summary>
    /// ImageRoute and IsSelected notify; Fee and FeeValue are separate and not derived from each
    /// other, and selecting one method does not deselect others.
    /// </summary>
    private string imageRoute;
    public string ImageRoute { get => imageRoute; set { imageRoute = value; OnPropertyChanged(nameof(ImageRoute)); } }

    private bool isSelected;
    public bool IsSelected { get => isSelected; set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
}
