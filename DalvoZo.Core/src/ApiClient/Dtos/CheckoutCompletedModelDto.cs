/*
 * Result of a completed checkout, holding the numeric order id and the custom order number string.
 */
namespace DalvoZo.Core.ApiClient.Dtos
{
    public sealed record CheckoutCompletedModelDto : ModelDto
    {
        public int OrderId { get; set; }
        public string CustomOrderNumber { get; set; }
    }
}
