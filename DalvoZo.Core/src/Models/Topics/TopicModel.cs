/*
 * A topic page: its SeName, title, body, button and font colors, and the actions it offers.
 */
using DalvoZo.Core.Models.SevenSpikes;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Topics;

public sealed class TopicModel : BaseModelWithId
{
    public string SeName { get; set; }
    public string Title { get; set; }
    public string Body { get; set; }
    public Color ButtonColor { get; set; }
    public Color FontColor { get; set; }
    public List<ActionModel> Actions { get; set; }
}
