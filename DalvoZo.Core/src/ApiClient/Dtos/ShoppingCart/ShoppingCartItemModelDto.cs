/*
 * One cart or wishlist line: the product's id, name, SEO name, SKU and picture, the quantity with
 * its allowed choices, the attribute description, and the line's own warnings.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Dtos.Product;

namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public sealed record ShoppingCartItemModelDto : EntityModelDto
    {
        public string Sku { get; set; }
        public PictureModelDto Picture { get; set; }
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductSeName { get; set; }
        /// <summary>
        /// Prices come in pairs, a formatted string and a decimal value, e.g. UnitPrice with
        /// UnitPriceValue and SubTotal with SubtotalValue; SubtotalWithoutDiscountValue and
        /// ProductDiscountValue exist only as decimals.
        /// </summary>
        public string UnitPrice { get; set; }
        public decimal UnitPriceValue { get; set; }
        public string OldPrice { get; set; }
        public decimal OldPriceValue { get; set; }
        public string SubTotal { get; set; }
        public decimal SubtotalValue { get; set; }
        public decimal SubtotalWithoutDiscountValue { get; set; }
        public string Discount { get; set; }
        public decimal DiscountValue { get; set; }
        public decimal ProductDiscountValue { get; set; }
        public int Quantity { get; set; }
        public List<SelectListItemDto> AllowedQuantities { get; set; }
        public string AttributeInfo { get; set; }
        public bool VisibleIndividually { get; set; }
        public List<string> Warnings { get; set; }
    }
}
