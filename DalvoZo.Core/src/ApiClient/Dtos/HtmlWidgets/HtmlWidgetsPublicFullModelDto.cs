/*
 * Wraps a list of public HTML widgets in a single model object.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.HtmlWidgets
{
    public sealed record HtmlWidgetsPublicFullModelDto : ModelDto
    {
        public IList<HtmlWidgetsPublicModelDto> HtmlWidgets { get; set; } // HtmlWidgetsPublicModelDto[]
    }
}
