/*
 * A brief manufacturer reference with Name, SeName and an untyped CustomProperties dictionary
 * whose values need casting when read.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Products;

public sealed class ManufacturerBriefInfoModel : BaseModelWithId
{
    public string Name { get; set; }
    public string SeName { get; set; }
    public Dictionary<string, object> CustomProperties { get; set; }
}
