/*
 * One line of an order: product id, name, SeName and SKU, quantity, unit price and subtotal each
 * as text and decimal, and a text description of the chosen attributes.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Orders
{
    public sealed record OrderItemDto : EntityModelDto
    {
        public string Sku { get; set; }
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductSeName { get; set; }
        public string UnitPrice { get; set; }
        public decimal UnitPriceValue { get; set; }
        public int Quantity { get; set; }
        public string SubTotal { get; set; }
        public decimal SubTotalValue { get; set; }
        public string AttributeInfo { get; set; }
    }
}
