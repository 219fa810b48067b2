/*
 * One attribute value in a filter: its value id, name, color-squares RGB string, whether it is
 * selected, and its FilterItemState.
 */
using DalvoZo.Core.ApiClient.Domain.AjaxFilter;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record AttributeFilterItemDto : BaseDto
    {
        public int ValueId { get; set; }
        public string Name { get; set; }
        public string ColorSquaresRgb { get; set; }
        public bool Selected { get; set; }
        public FilterItemState FilterItemState { get; set; }
    }
}
