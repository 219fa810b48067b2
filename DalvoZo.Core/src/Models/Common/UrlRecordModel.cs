/*
 * Pairs an entity name with an entity id and has no other logic.
 */
namespace DalvoZo.Core.Models.Common;

public sealed class UrlRecordModel : SimpleModel
{
    public string EntityName { get; set; }
    public int EntityId { get; set; }
}
