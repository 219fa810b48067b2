/*
 * The in-stock filter's one option: its label, whether it is selected, and its FilterItemState.
 */
using DalvoZo.Core.ApiClient.Domain.AjaxFilter;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record InStockFilterModel7SpikesDto : ModelDto
    {
        public string Name { get; set; }
        public bool Selected { get; set; }
        public FilterItemState FilterItemState { get; set; }
    }
}
