/*
 * A product summary for lists: name, SeName, short description, default picture, overview price
 * and review summary, on top of the base class members.
 */
using DalvoZo.Core.Models.Media;

namespace DalvoZo.Core.Models.Products;

public sealed class ProductOverviewModel : BaseModelWithId
{
    public string Name { get; set; }
    public string SeName { get; set; }
    public string ShortDescription { get; set; }
    public PictureModel DefaultPictureModel { get; set; }
    public ProductOverviewProductPriceModel ProductPrice { get; set; }
    public ProductReviewOverviewModel ReviewOverviewModel { get; set; }
}
