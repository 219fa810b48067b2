/*
 * One HTML widget with a name, HTML content, a UseJavaScript flag and JavaScript content.
 */
namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class HtmlWidgetsPublicModel : BaseModelWithId
{
    public string Name { get; set; }
    public string HtmlContent { get; set; }
    public bool UseJavaScript { get; set; }
    public string JavaScriptContent { get; set; }
}
