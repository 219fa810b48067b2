/*
 * One vendor option in the vendor filter: its id, name and FilterItemState, with no Selected flag.
 */
using DalvoZo.Core.ApiClient.Domain.AjaxFilter;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record VendorFilterItemDto : BaseDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public FilterItemState FilterItemState { get; set; }
    }
}
