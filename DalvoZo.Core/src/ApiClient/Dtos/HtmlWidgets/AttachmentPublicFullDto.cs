/*
 * Attachment list whose property starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.HtmlWidgets
{
    public sealed record AttachmentPublicFullDto : ModelDto
    {
        public List<AttachmentDto> Attachments { get; set; } = new();
    }
}
