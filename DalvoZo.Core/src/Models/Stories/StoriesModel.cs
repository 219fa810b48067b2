/*
 * The stories to show, and how often, in hours, they are displayed.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Stories;

public sealed class StoriesModel : SimpleModel
{
    public decimal StoriesDisplayFrequencyInHours { get; set; }
    public IList<StoryModel> Stories { get; set; }
}
