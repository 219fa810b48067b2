/*
 * Plain data holder for an event's name, topic id and IsNextup flag.
 */
namespace DalvoZo.Core.Models.Common;

public sealed class EventModel : SimpleModel
{
    public string Name { get; set; }
    public int TopicId { get; set; }
    public bool IsNextup { get; set; }
}
