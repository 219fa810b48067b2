/*
 * One specification filter group with its id, its name and its selectable items.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class SpecificationFilterGroupModel : SimpleModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public IList<SpecificationFilterItemModel> FilterItems { get; set; }
}
