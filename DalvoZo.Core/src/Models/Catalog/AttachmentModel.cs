/*
 * Pairs a download id with a display name as plain properties.
 */
namespace DalvoZo.Core.Models.Catalog;

public sealed class AttachmentModel : SimpleModel
{
    public int DownloadId { get; set; }
    public string Name { get; set; }
}
