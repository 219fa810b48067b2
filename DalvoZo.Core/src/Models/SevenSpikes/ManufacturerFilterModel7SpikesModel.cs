/*
 * The manufacturer filter choices offered for one category id.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class ManufacturerFilterModel7SpikesModel : SimpleModel
{
    public int CategoryId { get; set; }
    public IList<ManufacturerFilterItemModel> ManufacturerFilterItems { get; set; }
}
