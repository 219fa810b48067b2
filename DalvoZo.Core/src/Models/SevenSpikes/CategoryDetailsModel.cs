/*
 * Category page data: name, description, meta keywords, template name and the current server time
 * as received.
 */
using System;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class CategoryDetailsModel : BaseModelWithId
{
    public string Name { get; set; }
    public string Description { get; set; }
    public string MetaKeywords { get; set; }
    public string CategoryTemplateName { get; set; }
    public DateTime CurrentServerTime { get; set; }
}
