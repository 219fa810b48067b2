/*
 * Wraps a list of AttachmentModel entries from the Catalog models namespace.
 */
using DalvoZo.Core.Models.Catalog;
using System.Collections.Generic;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class AttachmentPublicFullModel : SimpleModel
{
    public List<AttachmentModel> Attachments { get; set; }
}
