/*
 * Tracks the yes and no helpfulness counts for one review. Both totals call OnPropertyChanged on
 * every assignment, while ProductReviewId is a plain property that reports no change.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class ProductReviewHelpfulnessModel : SimpleModel
{
    public int ProductReviewId { get; set; }

    private int helpfulYesTotal;
    public int HelpfulYesTotal
    {
        get { return helpfulYesTotal; }
        set
        {
            helpfulYesTotal = value;
            OnPropertyChanged(nameof(HelpfulYesTotal));
        }
    }

    private int helpfulNoTotal;
    public int HelpfulNoTotal
    {
        get { return helpfulNoTotal; }
        set
        {
            helpfulNoTotal = value;
            OnPropertyChanged(nameof(HelpfulNoTotal));
        }
    }
}
