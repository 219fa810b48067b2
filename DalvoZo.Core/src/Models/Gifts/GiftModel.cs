/*
 * A gift product listed against a cart subtotal. It holds the name, price as text and PriceModel,
 * attributes, picture and rating summary, plus a Selected flag that notifies bindings.
 */
using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Models.Products;

namespace DalvoZo.Core.Models.Gifts;

public sealed class GiftModel : BaseModelWithId
{
    public string Name { get; set; }
    public string SeName { get; set; }
    public string Price { get; set; }
    public PriceModel PriceValue { get; set; }
    public string AttributeDescription { get; set; }
    public string ShoppingCartSubtotal { get; set; }
    /// <summary>
    /// The numeric form of ShoppingCartSubtotal, which allows amount comparisons that the text form
    /// cannot give.
    /// </summary>
    public decimal ShoppingCartSubtotalValue { get; set; }
    public PictureModel DefaultPictureModel { get; set; }
    public ProductReviewOverviewModel ReviewOverviewModel { get; set; }

    private bool selected;
    public bool Selected { get => selected; set { selected = value; OnPropertyChanged(nameof(Selected)); } }
}
