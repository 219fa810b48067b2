/*
 * The specification filter groups offered for one category id.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class SpecificationFilterModel7SpikesModel : SimpleModel
{
    public int CategoryId { get; set; }
    public IList<SpecificationFilterGroupModel> SpecificationFilterGroups { get; set; }
}
