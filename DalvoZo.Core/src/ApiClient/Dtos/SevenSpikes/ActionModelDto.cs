/*
 * Describes an action: its Action kind, the target entity by type, id and name, and a target URL
 * and Href.
 */
using DalvoZo.Core.Domain;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    public sealed record ActionModelDto : ModelDto
    {
        public Action Action { get; set; }
        public EntityType EntityType { get; set; }
        public int EntityId { get; set; }
        public string EntityName { get; set; }
        public string TargetUrl { get; set; }
        public string Href { get; set; }
    }
}
