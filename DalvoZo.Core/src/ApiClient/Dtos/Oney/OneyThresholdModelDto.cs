/*
 * Holds a decimal minimum and maximum value pair, nothing more.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Oney
{
    public sealed record OneyThresholdModelDto : BaseDto
    {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
    }
}
