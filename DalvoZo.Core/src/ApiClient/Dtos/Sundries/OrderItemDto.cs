/*
 * One ordered line: product id, name, SEO name, SKU, attribute description, and the quantities
 * ordered and shipped.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Sundries
{
    public sealed record OrderItemDto : EntityModelDto
    {
        public string Sku { get; set; }
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductSeName { get; set; }
        public string AttributeInfo { get; set; }
        public int QuantityOrdered { get; set; }
        public int QuantityShipped { get; set; }
    }
}
