/*
 * Describes one HTML widget by name and HTML markup, with script content alongside a flag marking
 * whether script is used.
 */
namespace DalvoZo.Core.ApiClient.Dtos.HtmlWidgets
{
    public sealed record HtmlWidgetsPublicModelDto : EntityModelDto
    {
        public string? Name { get; set; }
        public string? HtmlContent { get; set; }
        public bool UseJavaScript { get; set; }
        public string? JavaScriptContent { get; set; }
    }
}
