/*
 * One testimonial with a system name, desktop and mobile image URLs, an author name, text and an
 * Instagram string.
 */
namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class TestimonialModel : SimpleModel
{
    public string SystemName { get; set; }
    public string ImageUrl { get; set; }
    public string MobileImageUrl { get; set; }
    public string Name { get; set; }
    public string Text { get; set; }
    public string Instagram { get; set; }
}
