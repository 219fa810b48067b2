/*
 * Record describing one story: a picture, a target entity and link, an action id, a published
 * flag, an optional date window and two colour strings.
 */
using System;

namespace DalvoZo.Core.ApiClient.Dtos.Stories;

public sealed record StoryModelDto : EntityModelDto
{
    public int PictureId { get; set; }
    public string PictureUrl { get; set; }
    public int EntityTypeId { get; set; }
    public int EntityId { get; set; }
    public string TargetUrl { get; set; }
    public int ActionId { get; set; }
    public bool Published { get; set; }
    /// <summary>
    /// Both bounds are nullable, so either end of the window may be unset.
    /// </summary>
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public string ButtonColor { get; set; }
    public string TextColor { get; set; }
}
