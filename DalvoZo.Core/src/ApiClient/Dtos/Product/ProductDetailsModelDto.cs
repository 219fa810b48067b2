/*
 * Full product page model: identity and descriptions, stock and compare flags, pictures and
 * videos, price, add-to-cart and gift card settings, attributes, manufacturers, reviews,
 * specifications, tags, tier prices and membership data. Three nested records hold the parts that
 * appear only here. No list property is initialised, so any collection not set reads as null.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Domain.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Catalog;

namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record ProductDetailsModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string SeName { get; set; }
        public string ShortDescription { get; set; }
        public string FullDescription { get; set; }
        public string Sku { get; set; }
        public bool InStock { get; set; }
        public bool CompareProductsEnabled { get; set; }
        public bool HasMembershipPrice { get; set; }
        /// <summary>
        /// Held apart from PictureModels; nothing in this record ties it to an entry in that list.
        /// </summary>
        public PictureModelDto DefaultPictureModel { get; set; }
        public List<PictureModelDto> PictureModels { get; set; }
        public List<VideoModelDto> VideoModels { get; set; }
        public ProductPriceModelDto ProductPrice { get; set; }
        public AddToCartModelDto AddToCart { get; set; }
        public GiftCardModelDto GiftCard { get; set; }
        public List<ProductDetailsAttributeModelDto> ProductAttributes { get; set; }
        public List<ManufacturerBriefInfoModelDto> ProductManufacturers { get; set; }
        public ProductReviewOverviewModelDto ProductReviewOverview { get; set; }
        public ProductSpecificationModelDto ProductSpecificationModel { get; set; }
        public List<ProductTagModelDto> ProductTags { get; set; }
        public List<TierPriceModelDto> TierPrices { get; set; }
        public SubscriptionBenefitsDto SubscriptionBenefits { get; set; }
        public SubscribeModelDto Membership { get; set; }
        /// <summary>
        /// Detail-page price with a currency code, old and current price as text and decimal, a
        /// HidePrices flag, and the customer role name and colour as text.
        /// </summary>
        public sealed record ProductPriceModelDto : ModelDto
        {
            public string CurrencyCode { get; set; }
            public string OldPrice { get; set; }
            public decimal OldPriceValue { get; set; }
            public string Price { get; set; }
            public decimal PriceValue { get; set; }
            public bool HidePrices { get; set; }
            public string CustomerRole { get; set; }
            public string CustomerRoleColor { get; set; }
        }
        /// <summary>
        /// Gift card fields: an IsGiftCard flag plus recipient and sender names and emails and a
        /// message, all plain strings.
        /// </summary>
        public sealed record GiftCardModelDto : ModelDto
        {
            public bool IsGiftCard { get; set; }
            public string RecipientName { get; set; }
            public string RecipientEmail { get; set; }
            public string SenderName { get; set; }
            public string SenderEmail { get; set; }
            public string Message { get; set; }
        }
        /// <summary>
        /// One attribute on the product page, typed by the AttributeControlType enum, with its
        /// options as ProductAttributeValueModelDto entries in Values. A date is held as three
        /// nullable parts, SelectedDay, SelectedMonth and SelectedYear, each null when unset.
        /// </summary>
        public sealed record ProductDetailsAttributeModelDto : EntityModelDto
        {
            public int ProductId { get; set; }
            public int ProductAttributeId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string TextPrompt { get; set; }
            public bool IsRequired { get; set; }
            public string DefaultValue { get; set; }
            public int? SelectedDay { get; set; }
            public int? SelectedMonth { get; set; }
            public int? SelectedYear { get; set; }
            public bool HasCondition { get; set; }
            public IList<string> AllowedFileExtensions { get; set; }
            public AttributeControlType AttributeControlType { get; set; }
            public List<ProductAttributeValueModelDto> Values { get; set; }
        }
    }
}
