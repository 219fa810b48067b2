/*
 * Describes one ordered line. Each price is held both as a string and as a PriceModel, and the
 * class keeps no link between a string and its value.
 */
using DalvoZo.Core.Models.Products;

namespace DalvoZo.Core.Models.Orders
{
    public sealed class OrderItemModel : BaseModelWithId
    {
        public string Sku { get; set; }
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public string UnitPrice { get; set; }
        public PriceModel UnitPriceValue { get; set; }
        public int Quantity { get; set; }
        public string SubTotal { get; set; }
        public PriceModel SubTotalValue { get; set; }
        public string AttributeInfo { get; set; }
    }
}
