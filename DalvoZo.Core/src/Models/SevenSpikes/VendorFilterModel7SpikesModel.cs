/*
 * The vendor filter choices offered for one category id.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class VendorFilterModel7SpikesModel : SimpleModel
{
    public int CategoryId { get; set; }
    public IList<VendorFilterItemModel> VendorFilterItems { get; set; }
}
