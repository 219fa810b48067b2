using System.ComponentModel.DataAnnotations;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Categories;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    /// <summary>
    /// Represents a nopCommerce j carousel - item model
    /// </summary>
    public sealed record JCarouselItemModelDto() : ModelDto
    {
        /// <summary>
        /// Gets or sets the product overview model
        /// </summary>
        public ProductOverviewModelDto ProductOverviewModel { get; set; }

        /// <summary>
        /// Gets or sets the category model
        /// </summary>
        public SubCategoryModelDto CategoryModel { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer model
        /// </summary>
        public ManufacturerModelDto ManufacturerModel { get; set; }

        /// <summary>
        /// Gets or sets the vendor model
        /// </summary>
        public VendorModelDto VendorModel { get; set; }
    }
}
