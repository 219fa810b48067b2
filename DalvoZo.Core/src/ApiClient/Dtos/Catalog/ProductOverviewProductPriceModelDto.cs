/*
 * Price summary for a product overview, giving each price as a string and a decimal, with discount
 * percentage and flags for from-prices, disabled buy button and pre-order.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductOverviewProductPriceModelDto : ModelDto
    {
        public string OldPrice { get; set; }
        public decimal OldPriceValue { get; set; }
        public string Price { get; set; }
        public decimal PriceValue { get; set; }
        public decimal DiscountPercentage { get; set; }
        public bool HasFromPrice { get; set; }
        public bool DisableBuyButton { get; set; }
        public bool AvailableForPreOrder { get; set; }
    }
}
