/*
 * Describes one warranty linked to an order item and a product, with copies of the product and
 * order details plus nested review and picture models. The constructor fills both nested models,
 * so they start non-null.
 */
using System;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Dtos.Product;

namespace DalvoZo.Core.ApiClient.Dtos.Customer
{
    public sealed record CustomerWarrantyModelDto : EntityModelDto
    {
        public int OrderId { get; set; }
        public int OrderItemId { get; set; }
        public int ProductId { get; set; }
        public string Series { get; set; }
        public string Number { get; set; }
        public int Period { get; set; }
        public string ProductSku { get; set; }
        public string ProductName { get; set; }
        public string ProductSeName { get; set; }
        public string ProductManufacturer { get; set; }
        public DateTime CreatedOn { get; set; }
        public string OrderCustomNumber { get; set; }
        public DateTime OrderCreatedOn { get; set; }
        public ProductReviewOverviewModelDto ReviewOverviewModel { get; set; }
        public PictureModelDto DefaultPictureModel { get; set; }

        /// <summary>
        /// Creating both nested models up front lets callers read their members without null
        /// checks, unless a later assignment sets a model to null.
        /// </summary>
        public CustomerWarrantyModelDto()
        {
            ReviewOverviewModel = new ProductReviewOverviewModelDto();
            DefaultPictureModel = new PictureModelDto();
        }
    }
}
