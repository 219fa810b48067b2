/*
 * The attribute filter groups offered for one category id.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class AttributeFilterModel7SpikesModel : SimpleModel
{
    public int CategoryId { get; set; }
    public IList<AttributeFilterGroupModel> AttributeFilterGroups { get; set; }
}
