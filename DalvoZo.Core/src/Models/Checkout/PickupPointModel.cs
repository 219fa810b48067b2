/*
 * Describes a pickup point offered at checkout. Its id, name, image URL and selection state notify
 * bindings when set, while the provider, description and fee fields are plain values.
 */
using DalvoZo.Core.Models.Products;

namespace DalvoZo.Core.Models.Checkout;

public sealed class PickupPointModel : SimpleModel
{
    public string ProviderSystemName { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// PickupFee is the fee as display text and PickupFeeValue is the structured PriceModel.
    /// Nothing in this class keeps the two in step.
    /// </summary>
    public string PickupFee { get; set; }
    public PriceModel PickupFeeValue { get; set; }

    private string id;
    public string Id { get => id; set { id = value; OnPropertyChanged(nameof(Id)); } }

    private string name;
    public string Name { get => name; set { name = value; OnPropertyChanged(nameof(Name)); } }

    private string imageUrl;
    public string ImageUrl { get => imageUrl; set { imageUrl = value; OnPropertyChanged(nameof(ImageUrl)); } }

    private bool isSelected;
    public bool IsSelected { get => isSelected; set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
}
