namespace DalvoZo.Core.Models.Topics;

/// <summary>
/// Base of ConnectActionModel; no member of its own is used yet.
/// </summary>
public class TopicActionModel : SimpleModel
{
}
