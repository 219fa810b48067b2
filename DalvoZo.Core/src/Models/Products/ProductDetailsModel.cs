/*
 * Full product page data: names and descriptions, stock and compare flags, add-to-cart input,
 * price, review summary, specifications, subscription and membership data, manufacturers,
 * attributes, tier prices, pictures and videos.
 */
using DalvoZo.Core.Models.Media;
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Products;

public sealed class ProductDetailsModel : BaseModelWithId
{
    public string Name { get; set; }
    public string SeName { get; set; }
    public string ShortDescription { get; set; }
    public string FullDescription { get; set; }
    public bool InStock { get; set; }
    public bool CompareProductsEnabled { get; set; }
    public AddToCartModel AddToCart { get; set; }
    public ProductPriceModel ProductPrice { get; set; }
    public ProductReviewOverviewModel ProductReviewOverview { get; set; }
    public ProductSpecificationModel ProductSpecificationModel { get; set; }
    public SubscriptionBenefitsModel SubscriptionBenefits { get; set; }
    public SubscribeModel Membership { get; set; }
    public List<ManufacturerBriefInfoModel> ProductManufacturers { get; set; }
    public List<ProductDetailsAttributeModel> ProductAttributes { get; set; }
    public List<TierPriceModel> TierPrices { get; set; }
    public List<PictureModel> PictureModels { get; set; }
    public List<VideoModel> VideoModels { get; set; }

    /// <summary>
    /// Only HasMembershipPrice notifies bindings. The other properties are plain, so views bound to
    /// them do not see later changes.
    /// </summary>
    private bool hasMembershipPrice;
    public bool HasMembershipPrice { get => hasMembershipPrice; set { hasMembershipPrice = value; OnPropertyChanged(nameof(HasMembershipPrice)); } }
}
