/*
 * Registers AutoMapper maps that turn API DTOs for sliders, carousels, categories, orders,
 * checkout, addresses, reviews, products, topics, cart items, gifts and customer info into models.
 * Most maps rename a member or lift a value out of a nested object so the model stays flat, and
 * AutoMapper's name matching fills the remaining members. The recurring conversions are trimming
 * strings, parsing date strings with DateTime.Parse, taking the PriceWithCurrency member of price
 * objects and testing strings for blankness. All maps are created in the constructor when
 * AutoMapper instantiates the profile.
 */
namespace DalvoZo.Core.Mapping
{
    using System;
    using System.Drawing;
    using AutoMapper;
    using DalvoZo.Core.ApiClient.Dtos.Catalog;
    using DalvoZo.Core.ApiClient.Dtos.Categories;
    using DalvoZo.Core.ApiClient.Dtos.Checkout;
    using DalvoZo.Core.ApiClient.Dtos.Common;
    using DalvoZo.Core.ApiClient.Dtos.Gifts;
    using DalvoZo.Core.ApiClient.Dtos.Orders;
    using DalvoZo.Core.ApiClient.Dtos.Product;
    using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
    using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;
    using DalvoZo.Core.ApiClient.Dtos.Stories;
    using DalvoZo.Core.ApiClient.Dtos.Topics;
    using DalvoZo.Core.Models.Categories;
    using DalvoZo.Core.Models.Checkout;
    using DalvoZo.Core.Models.Common;
    using DalvoZo.Core.Models.Customers;
    using DalvoZo.Core.Models.Gifts;
    using DalvoZo.Core.Models.Manufacturers;
    using DalvoZo.Core.Models.Orders;
    using DalvoZo.Core.Models.Products;
    using DalvoZo.Core.Models.ShoppingCart;
    using DalvoZo.Core.Models.SevenSpikes;
    using DalvoZo.Core.Models.Stories;
    using DalvoZo.Core.Models.Topics;
    using DalvoZo.Core.Models.Vendor;

    public sealed class DomainToModelMappingProfile : Profile
    {
        public DomainToModelMappingProfile()
        {
            // The target URL is trimmed, so leading or trailing whitespace from the API does not
            // reach the model.
            this.CreateMap<ActionModelDto, ActionModel>()
                .ForMember(
                    c => c.TargetUrl,
                    c => c.MapFrom(s => s.TargetUrl.Trim()));

            this.CreateMap<WidgetZoneAnywhereSlidersModelDto, AnywhereSlidersModel>();
            // Only the two picture paths need explicit wiring because their names differ; the rest
            // of the slider is copied by matching names.
            this.CreateMap<AnywhereSliderDto, AnywhereSliderModel>().ForMember(
                c => c.ImageUrl,
                c => c.MapFrom(s => s.PicturePath)).ForMember(
                c => c.MobileAppImageUrl,
                c => c.MapFrom(s => s.MobileAppPicturePath));


            this.CreateMap<CategoryDto, CategoryModel>()
                .ForMember(
                    c => c.SubCategories,
                    c => c.MapFrom(s => s.SubCategories));

            // Title and the header flag come from the nested Settings object. IsHomePage is true
            // only when the carousel settings ask to show the title and the title is not blank, so
            // ShowTitle true with a title of spaces gives false. The product, subcategory,
            // manufacturer and vendor lists are handed to the model's collections, with elements
            // converted by AutoMapper according to their types.
            this.CreateMap<JCarouselsModelDto, JCarouselModel>()
                .ForMember(
                    c => c.Title,
                    c => c.MapFrom(s => s.Settings.Title))
                .ForMember(
                    c => c.IsHomePage,
                    c => c.MapFrom(s => s.Settings.JCarouselEntitySettings.ShowTitle && !string.IsNullOrWhiteSpace(s.Settings.Title)))
                .ForMember(
                    c => c.ProductSimples,
                    c => c.MapFrom(s => s.Products))
                .ForMember(
                    c => c.SubCategories,
                    c => c.MapFrom(s => s.SubCategories))
                .ForMember(
                    c => c.Manufacturers,
                    c => c.MapFrom(s => s.Manufacturers))
                .ForMember(
                    c => c.Vendors,
                    c => c.MapFrom(s => s.Vendors));

            // DateTime.Parse reads CreatedOnUtc with the current culture and throws
            // FormatException on a string it cannot parse. The order total takes the
            // PriceWithCurrency member of the nested total.
            this.CreateMap<OrderDto, OrderModel>()
                .ForMember(
                    c => c.CreationDate,
                    c => c.MapFrom(s => DateTime.Parse(s.CreatedOnUtc)))
                .ForMember(
                    c => c.OrderTotalPrice,
                    c => c.MapFrom(s => s.OrderTotal.PriceWithCurrency));

            // Name is trimmed. The review count, rating sum, picture URL, wishlist flag and
            // cart-enabled flag are each lifted from a nested DTO, so the list item model needs no
            // nested objects for them.
            this.CreateMap<ProductOverviewModelDto, ProductSimpleModel>()
                .ForMember(
                    c => c.Name,
                    c => c.MapFrom(s => s.Name.Trim()))
                .ForMember(
                    c => c.ShortDescription,
                    c => c.MapFrom(s => s.ShortDescription))
                .ForMember(
                    c => c.ReviewsCount,
                    c => c.MapFrom(s => s.ReviewOverviewModel.TotalReviews))
                .ForMember(
                    c => c.AverageReview,
                    c => c.MapFrom(s => s.ReviewOverviewModel.RatingSum))
                .ForMember(
                    c => c.DefaultPictureModel,
                    c => c.MapFrom(s => s.DefaultPictureModel.ImageUrl))
                .ForMember(
                    c => c.IsInWishlist,
                    c => c.MapFrom(s => s.AddToWishlistModel.Disabled))
                .ForMember(
                    c => c.ProductPrice,
                    c => c.MapFrom(s => s.ProductPrice))
                .ForMember(
                    c => c.ProductPriceRangeModel,
                    c => c.MapFrom(s => s.ProductsPriceRange))
                .ForMember(
                    c => c.CanAddToCart,
                    c => c.MapFrom(s => s.AddToCartInformation.BasicallyInfo.IsEnabled));

            // PriceValue comes from the nested Product object rather than from the price DTO's top
            // level; OldPrice and Price are copied unchanged.
            this.CreateMap<ProductOverviewProductPriceModelDto, ProductOverviewProductPriceModel>()
                .ForMember(
                    c => c.OldPrice,
                    c => c.MapFrom(s => s.OldPrice))
                .ForMember(
                    c => c.Price,
                    c => c.MapFrom(s => s.Price))
                .ForMember(
                    c => c.PriceValue,
                    c => c.MapFrom(s => s.Product.PriceValue));

            this.CreateMap<ReviewOverviewModelDto, RatingOverviewModel>();

            this.CreateMap<ProductReviewOverviewModelDto, ProductReviewOverviewModel>()
                .ForMember(
                    c => c.RatingSum,
                    c => c.MapFrom(s => s.RatingSum));

            // The C# literal "\\\\" is two backslash characters. Each pair of consecutive
            // backslashes in the URL is removed, while a lone backslash is kept.
            this.CreateMap<PictureModelDto, PictureModel>()
                .ForMember(
                    c => c.ImageUrl,
                    c => c.MapFrom(s => s.ImageUrl.Replace("\\\\", "")));

            this.CreateMap<StoriesModelDto, StoriesModel>()
                .ForMember(
                    c => c.CreatedOn,
                    c => c.MapFrom(s => s.CreatedOn));

            // The story's picture member receives only the nested ImageUrl string, not the whole
            // picture DTO.
            this.CreateMap<StoryModelDto, StoryModel>()
                .ForMember(
                    c => c.PictureModel,
                    c => c.MapFrom(s => s.PictureModel.ImageUrl));

            this.CreateMap<SubscriptionBenefitsDto, SubscriptionBenefitsModel>()
                .ForMember(
                    c => c.PriceModel,
                    c => c.MapFrom(s => s.PriceModel))
                .ForMember(
                    c => c.ProductPriceModel,
                    c => c.MapFrom(s => s.ProductPriceModel));

            this.CreateMap<AvailableCustomerAddressesDto, AvailableCustomerAddressesModel>()
                .ForMember(
                    c => c.Addresses,
                    c => c.MapFrom(s => s.AvailableCustomerAddresses));

            // LatLong packs both coordinates into one semicolon-separated string, so latitude 40.6
            // and longitude 22.9 become "40.6;22.9". Readers must split on ';' and take latitude
            // first. The other members are same-name copies listed explicitly.
            this.CreateMap<AddressDto, AddressModel>()
                .ForMember(
                    c => c.City,
                    c => c.MapFrom(s => s.City))
                .ForMember(
                    c => c.Address1,
                    c => c.MapFrom(s => s.Address1))
                .ForMember(
                    c => c.Address2,
                    c => c.MapFrom(s => s.Address2))
                .ForMember(
                    c => c.ZipPostalCode,
                    c => c.MapFrom(s => s.ZipPostalCode))
                .ForMember(
                    c => c.DisableCounty,
                    c => c.MapFrom(s => s.DisableCounty))
                .ForMember(
                    c => c.DisableCity,
                    c => c.MapFrom(s => s.DisableCity))
                .ForMember(
                    c => c.DisableStateProvince,
                    c => c.MapFrom(s => s.DisableStateProvince))
                .ForMember(
                    c => c.LatLong,
                    c => c.MapFrom(s => $"{s.Latitude};{s.Longitude}"))
                .ForMember(
                    c => c.DisableZipCode,
                    c => c.MapFrom(s => s.DisableZipCode))
                .ForMember(
                    c => c.DisableAddress1,
                    c => c.MapFrom(s => s.DisableAddress1))
                .ForMember(
                    c => c.DisableAddress2,
                    c => c.MapFrom(s => s.DisableAddress2));

            // Every money member takes PriceWithCurrency from its price object. The creation time
            // is parsed from its string as in the order list map, and an unparsable string throws.
            this.CreateMap<OrderDetailsDto, OrderDetailsModel>()
                .ForMember(
                    c => c.CreatedOnUtc,
                    c => c.MapFrom(s => DateTime.Parse(s.CreatedOnUtc)))
                .ForMember(
                    c => c.OrderSubtotal,
                    c => c.MapFrom(s => s.OrderSubtotal.PriceWithCurrency))
                .ForMember(
                    c => c.OrderTotal,
                    c => c.MapFrom(s => s.OrderTotal.PriceWithCurrency))
                .ForMember(
                    c => c.OrderShipping,
                    c => c.MapFrom(s => s.OrderShipping.PriceWithCurrency))
                .ForMember(
                    c => c.PaymentMethodAdditionalFeeWithTax,
                    c => c.MapFrom(s => s.PaymentMethodAdditionalFeeWithTax.PriceWithCurrency))
                .ForMember(
                    c => c.OrderDiscount,
                    c => c.MapFrom(s => s.OrderDiscount.PriceWithCurrency));

            // Unit prices with and without tax are reduced to their PriceWithCurrency values.
            this.CreateMap<OrderItemDto, OrderItemModel>()
                .ForMember(
                    c => c.UnitPriceInclTax,
                    c => c.MapFrom(s => s.UnitPriceInclTax.PriceWithCurrency))
                .ForMember(
                    c => c.UnitPriceExclTax,
                    c => c.MapFrom(s => s.UnitPriceExclTax.PriceWithCurrency));

            // Subtotals, shipping, payment fees and the total each take the PriceWithCurrency of
            // their own price object.
            this.CreateMap<CoreOrderTotalsModelDto, CoreOrderTotalsModel>()
                .ForMember(
                    c => c.SubTotalInclTax,
                    c => c.MapFrom(s => s.SubTotalInclTax.PriceWithCurrency))
                .ForMember(
                    c => c.SubTotalExclTax,
                    c => c.MapFrom(s => s.SubTotalExclTax.PriceWithCurrency))
                .ForMember(
                    c => c.OrderShipping,
                    c => c.MapFrom(s => s.OrderShipping.PriceWithCurrency))
                .ForMember(
                    c => c.PaymentMethodAdditionalFeeInclTax,
                    c => c.MapFrom(s => s.PaymentMethodAdditionalFeeInclTax.PriceWithCurrency))
                .ForMember(
                    c => c.PaymentMethodAdditionalFeeExclTax,
                    c => c.MapFrom(s => s.PaymentMethodAdditionalFeeExclTax.PriceWithCurrency))
                .ForMember(
                    c => c.OrderTotal,
                    c => c.MapFrom(s => s.OrderTotal.PriceWithCurrency));

            // The selection state lives in the nested BasicInformation object and is lifted to the
            // model's top level.
            this.CreateMap<CorePaymentMethodModelDto, CorePaymentMethodModel>()
                .ForMember(
                    c => c.IsSelected,
                    c => c.MapFrom(s => s.BasicInformation.IsSelected));

            // IsSelected is lifted from BasicInformation as for payment methods, and the fee is
            // reduced to its PriceWithCurrency value.
            this.CreateMap<CoreShippingMethodModelDto, CoreShippingMethodModel>()
                .ForMember(
                    c => c.IsSelected,
                    c => c.MapFrom(s => s.BasicInformation.IsSelected))
                .ForMember(
                    c => c.Fee,
                    c => c.MapFrom(s => s.Fee.PriceWithCurrency));

            // The DTO's PickupPoints collection is handed to the model's collection of the same
            // name.
            this.CreateMap<PickupPointModelDto, PickupPointsModel>()
                .ForMember(
                    c => c.PickupPoints,
                    c => c.MapFrom(s => s.PickupPoints));

            // Pickup point fees are reduced to PriceWithCurrency like shipping method fees.
            this.CreateMap<PickupPointDto, PickupPointModel>()
                .ForMember(
                    c => c.Fee,
                    c => c.MapFrom(s => s.Fee.PriceWithCurrency));

            // Selected on the select-list item becomes IsSelected on the address entry.
            this.CreateMap<SelectListItemDto, CoreSimpleDisplayAddress>()
                .ForMember(
                    c => c.IsSelected,
                    c => c.MapFrom(s => s.Selected));

            // Both the display name and SeName are trimmed, so surrounding whitespace from the API
            // is dropped.
            this.CreateMap<SubCategoryModelDto, SubcategorySimpleModel>()
                .ForMember(
                    c => c.Name,
                    c => c.MapFrom(s => s.Name.Trim()))
                .ForMember(
                    c => c.SeName,
                    c => c.MapFrom(s => s.SeName.Trim()));

            // The title is trimmed. WrittenOnStr is parsed with DateTime.Parse before assignment,
            // and an unparsable string throws FormatException.
            this.CreateMap<ProductReviewModelDto, ProductReviewModel>()
                .ForMember(
                    c => c.Title,
                    c => c.MapFrom(s => s.Title.Trim()))
                .ForMember(
                    c => c.WrittenOnStr,
                    c => c.MapFrom(s => DateTime.Parse(s.WrittenOnStr)));

            // The API's write-review permission flag is exposed under the model's leave-review
            // name.
            this.CreateMap<CustomerProductReviewModelDto, CustomerProductReviewModel>()
                .ForMember(
                    c => c.CanCurrentCustomerLeaveReview,
                    c => c.MapFrom(s => s.CanCurrentCustomerWriteReview));

            // The vendor is taken from inside the nested VendorReviews object.
            this.CreateMap<VendorProductReviewsModelDto, VendorProductReviewsModel>()
                .ForMember(
                    c => c.VendorModel,
                    c => c.MapFrom(s => s.VendorReviews.VendorModel));

            this.CreateMap<TierPriceModelDto, TierPriceModel>()
                .ForMember(
                    c => c.Price,
                    c => c.MapFrom(s => s.Price));

            // IsKilled is true whenever Price and OldPrice are equal, for example when both hold
            // the same value; differing values give false.
            this.CreateMap<ProductDetailsModelDto.ProductPriceModelDto, ProductPriceModel>()
                .ForMember(
                    c => c.OldPrice,
                    c => c.MapFrom(s => s.OldPrice))
                .ForMember(
                    c => c.Price,
                    c => c.MapFrom(s => s.Price))
                .ForMember(
                    c => c.IsKilled,
                    c => c.MapFrom(s => s.Price == s.OldPrice));

            // A blank hex string gives a null color; otherwise ColorExtensions.FromHex converts it
            // to a System.Drawing.Color. The (Color?)null cast gives both branches of the
            // conditional the same nullable type.
            this.CreateMap<ProductAttributeValueModelDto, ProductAttributeValueModel>()
                .ForMember(
                    c => c.PriceAdjustment,
                    c => c.MapFrom(s => s.PriceAdjustment))
                .ForMember(
                    c => c.ColorSquaresRgb,
                    c => c.MapFrom(s => string.IsNullOrWhiteSpace(s.ColorSquaresRgb) ? (Color?)null : (Color)ColorExtensions.FromHex(s.ColorSquaresRgb)));

            // Title and body are trimmed. CreatedOn is parsed with DateTime.Parse, which throws on
            // an unparsable string.
            this.CreateMap<TopicModelDto, TopicModel>()
                .ForMember(
                    c => c.Title,
                    c => c.MapFrom(s => s.Title.Trim()))
                .ForMember(
                    c => c.Body,
                    c => c.MapFrom(s => s.Body.Trim()))
                .ForMember(
                    c => c.CreatedOn,
                    c => c.MapFrom(s => DateTime.Parse(s.CreatedOn)));

            // The API's ThumbnailModels collection is exposed as ThumbnailModelList.
            this.CreateMap<ThumbnailModelsDto, ThumbnailModels>()
                .ForMember(
                    c => c.ThumbnailModelList,
                    c => c.MapFrom(s => s.ThumbnailModels));

            // The item's picture is reduced to the nested Picture.ImageUrl string; unit price,
            // subtotal and discount are copied as they are.
            this.CreateMap<ShoppingCartItemModelDto, ShoppingCartItemModel>()
                .ForMember(
                    c => c.UnitPrice,
                    c => c.MapFrom(s => s.UnitPrice))
                .ForMember(
                    c => c.SubTotal,
                    c => c.MapFrom(s => s.SubTotal))
                .ForMember(
                    c => c.Discount,
                    c => c.MapFrom(s => s.Discount))
                .ForMember(
                    c => c.ShoppingCartPictureModel,
                    c => c.MapFrom(s => s.Picture.ImageUrl));

            // Category names are trimmed like product and subcategory names.
            this.CreateMap<CategoryDetailsDto, CategoryDetailsModel>()
                .ForMember(
                    c => c.Name,
                    c => c.MapFrom(s => s.Name.Trim()));

            // The gift's PriceParameters are copied to the member of the same name.
            this.CreateMap<GiftsModelDto.GiftModelDto, GiftModel>()
                .ForMember(
                    c => c.PriceParameters,
                    c => c.MapFrom(s => s.PriceParameters));
            // The VAT status note is trimmed before it reaches the model.
            this.CreateMap<CustomerInfoDto, CustomerInfoModel>()
                .ForMember(
                    c => c.VatNumberStatusNote,
                    c => c.MapFrom(s => s.VatNumberStatusNote.Trim()));
        }
    }
}
