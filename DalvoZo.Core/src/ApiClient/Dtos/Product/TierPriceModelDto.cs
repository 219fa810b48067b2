/*
 * Gives one quantity tier of a product's price, with the price as text and as a decimal.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record TierPriceModelDto : ModelDto
    {

        public string Price { get; set; }

        public decimal PriceValue { get; set; }

        public int Quantity { get; set; }
    }
}
