/*
 * One story: its image, an action with its target entity or url, button and text colors, and a
 * progress value. Only ProgressValue raises PropertyChanged, so it is the one property whose later
 * changes reach bound views.
 */
using DalvoZo.Core.Domain;
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Stories;

public sealed class StoryModel : BaseModelWithId
{
    public string ImageSource { get; set; }
    public Action Action { get; set; }
    /// <summary>
    /// ActionId and EntityTypeId expose the enums as ints and cast on set; for example, ActionId =
    /// 2 sets Action to (Action)2.
    /// </summary>
    public int ActionId { get => (int)Action; set => Action = (Action)value; }
    public EntityType EntityType { get; set; }
    public int EntityTypeId { get => (int)EntityType; set => EntityType = (EntityType)value; }
    public int EntityId { get; set; }
    public string EntityName { get; set; }
    public string TargetUrl { get; set; }
    public Color ButtonColor { get; set; }
    public Color TextColor { get; set; }

    private double progressValue;
    public double ProgressValue { get => progressValue; set { progressValue = value; OnPropertyChanged(nameof(ProgressValue)); } }
}
