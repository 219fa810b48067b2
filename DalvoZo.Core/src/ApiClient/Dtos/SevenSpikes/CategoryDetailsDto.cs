/*
 * Category details: name, description, meta keywords, template name, and the server's current time
 * carried with them.
 */
using System;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record CategoryDetailsDto : EntityModelDto
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string MetaKeywords { get; set; }
        public string CategoryTemplateName { get; set; }
        public DateTime CurrentServerTime { get; set; }
    }
}
