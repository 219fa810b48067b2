/*
 * Describes the target of an action: an Action value, an entity type, id and name, a target URL
 * and an href.
 */
using DalvoZo.Core.Domain;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class ActionModel : SimpleModel
{
    public Action Action { get; set; }
    public EntityType EntityType { get; set; }
    public int EntityId { get; set; }
    public string EntityName { get; set; }
    public string TargetUrl { get; set; }
    public string Href { get; set; }
}
