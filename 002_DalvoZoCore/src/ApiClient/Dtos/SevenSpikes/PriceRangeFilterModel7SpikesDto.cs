namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record PriceRangeFilterModel7SpikesDto : ModelDto
    {
        public decimal MinPrice { get; set; }
        public decimal MaxPrice { get; set; }
    }
}
