/*
 * An attachment with its own Id, a DownloadId and a display Name.
 */
namespace DalvoZo.Core.ApiClient.Dtos.HtmlWidgets
{
    public sealed record AttachmentDto : EntityModelDto
    {
        public int DownloadId { get; set; }
        public string Name { get; set; }
    }
}
