/*
 * One cart line holding product identity, picture, prices as text and PriceModel, allowed
 * quantities, attributes, warnings and layout heights. Quantity, the subtotals, the gift flag and
 * the attribute and warning collections notify bindings when set, so a bound line refreshes in
 * place. The remaining properties are plain values that views do not see change.
 */
using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.SpecificationAtributes;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.ShoppingCart;

public sealed class ShoppingCartItemModel : BaseModelWithId
{
    public int ProductId { get; set; }
    public string ProductName { get; set; }
    public string ProductSeName { get; set; }
    public string Sku { get; set; }
    public PictureModel Picture { get; set; }
    public string UnitPrice { get; set; }
    /// <summary>
    /// Allowed quantities as SelectListItem entries. This list is separate from the int Quantity,
    /// and nothing here checks Quantity against it.
    /// </summary>
    public List<SelectListItem> AllowedQuantities { get; set; }
    public string AttributeInfo { get; set; }
    public bool VisibleIndividually { get; set; }
    public string Discount { get; set; }
    public PriceModel DiscountValue { get; set; }
    public bool HasDiscount { get; set; }
    public PriceModel OldPriceValue { get; set; }
    public PriceModel ProductDiscountValue { get; set; }
    public PriceModel SubtotalValue { get; set; }
    public PriceModel SubtotalWithoutDiscountValue { get; set; }
    /// <summary>
    /// Raw warning strings. WarningList and HasWarnings are set separately, and nothing in this
    /// class builds them from this list.
    /// </summary>
    public List<string> Warnings { get; set; }
    public Dictionary<string, object> CustomProperties { get; set; }
    /// <summary>
    /// AttributesHeight is an int that raises no notification, while AttributesCollectionHeight
    /// below is a notifying double. They are separate fields, so setting one leaves the other
    /// unchanged.
    /// </summary>
    public int AttributesHeight { get; set; }
    public double HeightRequest { get; set; }

    private int quantity;
    /// <summary>
    /// Setting Quantity does not recompute SubTotal or OldSubTotal, so each must be set on its own
    /// after a quantity change.
    /// </summary>
    public int Quantity { get => quantity; set { quantity = value; OnPropertyChanged(nameof(Quantity)); } }

    private string subTotal;
    public string SubTotal { get => subTotal; set { subTotal = value; OnPropertyChanged(nameof(SubTotal)); } }

    private string oldSubTotal;
    public string OldSubTotal { get => oldSubTotal; set { oldSubTotal = value; OnPropertyChanged(nameof(OldSubTotal)); } }

    private bool isGiftProduct;
    public bool IsGiftProduct { get => isGiftProduct; set { isGiftProduct = value; OnPropertyChanged(nameof(IsGiftProduct)); } }

    private bool hasAttributes;
    public bool HasAttributes { get => hasAttributes; set { hasAttributes = value; OnPropertyChanged(nameof(HasAttributes)); } }

    /// <summary>
    /// Assigning a new collection notifies through this property. Adding or removing items inside
    /// the existing ObservableRangeCollection is reported by the collection itself.
    /// </summary>
    private ObservableRangeCollection<SelectListItem> attributes;
    public ObservableRangeCollection<SelectListItem> Attributes { get => attributes; set { attributes = value; OnPropertyChanged(nameof(Attributes)); } }

    private double attributesCollectionHeight;
    public double AttributesCollectionHeight { get => attributesCollectionHeight; set { attributesCollectionHeight = value; OnPropertyChanged(nameof(AttributesCollectionHeight)); } }

    private bool hasWarnings;
    public bool HasWarnings { get => hasWarnings; set { hasWarnings = value; OnPropertyChanged(nameof(HasWarnings)); } }

    private ObservableRangeCollection<SelectListItem> warningList;
    public ObservableRangeCollection<SelectListItem> WarningList { get => warningList; set { warningList = value; OnPropertyChanged(nameof(WarningList)); } }

    private double warningsCollectionHeight;
    public double WarningsCollectionHeight { get => warningsCollectionHeight; set { warningsCollectionHeight = value; OnPropertyChanged(nameof(WarningsCollectionHeight)); } }
}
