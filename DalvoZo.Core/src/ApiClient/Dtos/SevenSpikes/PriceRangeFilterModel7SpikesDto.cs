/*
 * The price filter: its MinPrice and MaxPrice bounds and the selected range, whose From and To
 * ends may each be null.
 */
namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record PriceRangeFilterModel7SpikesDto : ModelDto
    {
        public decimal MinPrice { get; set; }
        public decimal MaxPrice { get; set; }
        public PriceRangeDto SelectedPriceRange { get; set; }
    }

    public sealed record PriceRangeDto : ModelDto
    {
        public decimal? From { get; set; }
        public decimal? To { get; set; }
    }
}
