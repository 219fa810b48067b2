/*
 * One attribute filter group with its id, its name and the filter items it offers.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class AttributeFilterGroupModel : SimpleModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public IList<AttributeFilterItemModel> FilterItems { get; set; }
}
