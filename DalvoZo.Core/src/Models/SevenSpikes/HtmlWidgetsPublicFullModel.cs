/*
 * Wraps the list of HTML widgets, which stays null until assigned.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class HtmlWidgetsPublicFullModel : SimpleModel
{
    public IList<HtmlWidgetsPublicModel> HtmlWidgets { get; set; }
}
