/*
 * One line of an order: SKU, product id, name and SeName, attribute info, and the quantities
 * ordered and shipped.
 */
namespace DalvoZo.Core.Models.Sundries;

public sealed class OrderItemModel : BaseModelWithId
{
    public string Sku { get; set; }
    public int ProductId { get; set; }
    public string ProductName { get; set; }
    public string ProductSeName { get; set; }
    public string AttributeInfo { get; set; }
    public int QuantityOrdered { get; set; }
    public int QuantityShipped { get; set; }
}
