/*
 * Add-to-cart input: product id, entered quantity, a pre-order flag and an optional UTC pre-order
 * start time.
 */
using System;

namespace DalvoZo.Core.Models.Products;

public sealed class AddToCartModel : SimpleModel
{
    public int ProductId { get; set; }
    public int EnteredQuantity { get; set; }
    public bool AvailableForPreOrder { get; set; }
    public DateTime? PreOrderAvailabilityStartDateTimeUtc { get; set; }
}
