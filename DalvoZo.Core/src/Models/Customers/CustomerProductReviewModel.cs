/*
 * A review the customer wrote, with product identity, title, text and rating. The written date is
 * stored as preformatted text, and the approval status appears both as text and as a flag.
 */
namespace DalvoZo.Core.Models.Customers;

public sealed class CustomerProductReviewModel : SimpleModel
{
    public int ProductId { get; set; }
    public string ProductName { get; set; }
    public string ProductSeName { get; set; }
    public string Title { get; set; }
    public string ReviewText { get; set; }
    public int Rating { get; set; }
    public string WrittenOnStr { get; set; }
    public string ApprovalStatus { get; set; }
    public bool Approved { get; set; }
}
