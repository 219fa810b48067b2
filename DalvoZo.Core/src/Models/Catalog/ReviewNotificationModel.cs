/*
 * Holds a product's id, name and picture url with a visibility flag; only IsVisible notifies, so
 * hiding it from code updates a bound view.
 */
namespace DalvoZo.Core.Models.Catalog;

public sealed class ReviewNotificationModel : SimpleModel
{
    public int ProductId { get; set; }
    public string ProductName { get; set; }
    public string PictureUrl { get; set; }

    private bool isVisible;
    public bool IsVisible { get => isVisible; set { isVisible = value; OnPropertyChanged(nameof(IsVisible)); } }
}
