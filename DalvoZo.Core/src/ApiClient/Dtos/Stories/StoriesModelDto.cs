/*
 * Record that pairs a numeric period with a list of story entries.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Stories;

public sealed record StoriesModelDto : ModelDto
{
    public double Period { get; set; }
    public IList<StoryModelDto> Stories { get; set; }
}
