/*
 * One order line offered for return, with product, attributes, unit price, ordered quantity,
 * selectable quantities and the quantity chosen for return.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.GuestReturnRequest;

public sealed class OrderItemModel : BaseModelWithId
{
    public int ProductId { get; set; }
    public string ProductName { get; set; }
    public string ProductSeName { get; set; }
    public string AttributeInfo { get; set; }
    public string UnitPrice { get; set; }
    public int Quantity { get; set; }
    /// <summary>
    /// These quantities are held as strings while QuantityToReturn is an int, so a picked entry
    /// must be converted before it can fill that property.
    /// </summary>
    public List<string> AvailableQuantities { get; set; }
    public int QuantityToReturn { get; set; }
}
