/*
 * Summary of one product, used by catalog pages, correlated products and sale offers. It nests a
 * price summary, a default picture and a review overview. Each of these nested objects is null
 * until it is set.
 */
using DalvoZo.Core.ApiClient.Dtos.Product;

namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductOverviewModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string SeName { get; set; }
        public string ShortDescription { get; set; }
        public string FullDescription { get; set; }
        public bool MarkAsNew { get; set; }
        public ProductOverviewProductPriceModelDto ProductPrice { get; set; }
        public PictureModelDto DefaultPictureModel { get; set; }
        public ProductReviewOverviewModelDto ReviewOverviewModel { get; set; }
    }
}
