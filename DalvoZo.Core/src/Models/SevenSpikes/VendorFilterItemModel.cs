/*
 * One vendor filter choice. Unlike the other filter items, its state and selection are plain
 * properties that do not notify bindings.
 */
using DalvoZo.Core.ApiClient.Domain.AjaxFilter;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class VendorFilterItemModel : SimpleModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public FilterItemState FilterItemState { get; set; }
    public bool Selected { get; set; }
}
