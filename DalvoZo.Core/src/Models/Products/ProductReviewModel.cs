/*
 * One customer review with the author name and its first letter, title, text, rating, written date
 * and helpfulness data.
 */
using System;

namespace DalvoZo.Core.Models.Products;

public sealed class ProductReviewModel : BaseModelWithId
{
    public string CustomerName { get; set; }
    /// <summary>
    /// Stored as its own field rather than computed from CustomerName.
    /// </summary>
    public string CustomerNameFirstLetter { get; set; }
    public string Title { get; set; }
    public string ReviewText { get; set; }
    public int Rating { get; set; }
    public DateTime WrittenOn { get; set; }
    public ProductReviewHelpfulnessModel Helpfulness { get; set; }
}
