/*
 * A content topic with SEO name, title and body, button and font colors as strings, and a list of
 * actions that reuses the SevenSpikes ActionModelDto.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;

namespace DalvoZo.Core.ApiClient.Dtos.Topics
{
    public sealed record TopicModelDto : EntityModelDto
    {
        public string SeName { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string ButtonColor { get; set; }
        public string FontColor { get; set; }
        public List<ActionModelDto> Actions { get; set; }
    }
}
