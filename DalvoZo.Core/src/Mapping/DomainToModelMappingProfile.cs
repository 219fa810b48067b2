/*
 * Registers the AutoMapper conversions that turn API client DTOs into the app's own models,
 * covering catalog, carousels, sliders, orders, returns, checkout, reviews, topics, cart,
 * warranties, filters, gifts and shipment tracking. Every map is declared in the constructor. Most
 * maps copy members whose names match. The custom member rules reshape data for display: they wrap
 * raw amounts in PriceModel, turn color strings into colors, compute booleans from text, swap zero
 * shipping for a fixed label, and flatten nested price, picture and review data into simpler
 * models.
 */
using System;
using System.Linq;
using AutoMapper;
using DalvoZo.Core.ApiClient.Domain.Orders;
using DalvoZo.Core.ApiClient.Dtos.Categories;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.ApiClient.Dtos.Gifts;
using DalvoZo.Core.ApiClient.Dtos.GuestReturnRequest;
using DalvoZo.Core.ApiClient.Dtos.Orders;
using DalvoZo.Core.ApiClient.Dtos.Product;
using DalvoZo.Core.ApiClient.Dtos.Settings;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
using DalvoZo.Core.ApiClient.Dtos.Stories;
using DalvoZo.Core.ApiClient.Dtos.Topics;
using DalvoZo.Core.ApiClient.Dtos.UrlRecord;
using DalvoZo.Core.ApiClient.Dtos.HtmlWidgets;
using DalvoZo.Core.ApiClient.Dtos.Service;
using DalvoZo.Core.ApiClient.Dtos.Partner;
using DalvoZo.Core.ApiClient.Dtos.Sundries;
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.Models.Catalog;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Models.Gifts;
using DalvoZo.Core.Models.GuestReturnRequest;
using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Models.Orders;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.Search;
using DalvoZo.Core.Models.Settings;
using DalvoZo.Core.Models.Sundries;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.Models.Discount;
using DalvoZo.Core.Models.Topics;
using DalvoZo.Core.Models.Vendor;
using DalvoZo.Core.Models.Stories;
using DalvoZo.Core.Models.Partner;
using DalvoZo.Core.Models.Service;

namespace DalvoZo.Core.Mapping
{
    public sealed partial class DomainToModelMappingProfile : Profile
    {
        /// <summary>
        /// Each CreateMap call registers one source-to-destination pair, and each ForMember
        /// overrides how a single destination member is filled. Members with no ForMember are
        /// matched by name, so renaming a DTO or model property can silently leave the target at
        /// its default.
        /// </summary>
        public DomainToModelMappingProfile()
        {

            // The URL is trimmed so surrounding whitespace from the API does not reach the
            // destination; any other ActionModel members are copied by name.
            CreateMap<ActionModelDto, ActionModel>().ForMember(d => d.TargetUrl, opt => opt.MapFrom(s => s.TargetUrl.Trim()));
            CreateMap<AddToCartModelDto, AddToCartModel>();
            // The DTO names its images PicturePath and MobileAppPicturePath, so both are routed to
            // ImageUrl and MobileImageUrl explicitly.
            CreateMap<AnywhereSliderDto, AnywhereSliderModel>().ForMember(d => d.MobileImageUrl, opt => opt.MapFrom(s => s.MobileAppPicturePath)).ForMember(d => d.ImageUrl, opt => opt.MapFrom(s => s.PicturePath));
            CreateMap<AnywhereSlidersDto, AnywhereSlidersModel.AnywhereSliderModelContainer>();
            CreateMap<BackendSettingsModelDto, BackendSettingsModel>();
            // SubCategories on the DTO is mapped explicitly onto Subcategories on the model.
            CreateMap<CategoryDto, CategoryModel>().ForMember(d => d.Subcategories, opt => opt.MapFrom(s => s.SubCategories));
            CreateMap<HtmlWidgetsPublicFullModelDto, HtmlWidgetsPublicFullModel>();
            CreateMap<HtmlWidgetsPublicModelDto, HtmlWidgetsPublicModel>();
            // The title is shown only when the carousel setting allows it and the title has
            // visible text, so ShowTitle true with a title of "  " yields false. Each item list
            // keeps an item only when that kind's nested Name is not blank. One item can therefore
            // land in several lists if more than one of its nested models has a name. It is left
            // out of any list whose name is null, empty or whitespace.
            CreateMap<JCarouselsModelDto, JCarouselModel>().ForMember(d => d.CarouselTitle, opt => opt.MapFrom(s => s.Settings.Title))
                                                          .ForMember(d => d.ShowCarouselTitle, opt => opt.MapFrom(s => s.Settings.JCarouselEntitySettings.ShowTitle && !string.IsNullOrWhiteSpace(s.Settings.Title)))
                                                          .ForMember(d => d.FrameColor, opt => opt.MapFrom(s => ColorExtensions.FromHex(s.Settings.JCarouselEntitySettings.FrameColor)))
                                                          .ForMember(d => d.Products,
                                                                     opt => opt.MapFrom(s => s.Items.Where(item => !string.IsNullOrWhiteSpace(item.ProductOverviewModel.Name)).Select(item => item.ProductOverviewModel)))
                                                          .ForMember(d => d.Categories, opt => opt.MapFrom(s => s.Items.Where(item => !string.IsNullOrWhiteSpace(item.CategoryModel.Name)).Select(item => item.CategoryModel)))
                                                          .ForMember(d => d.Manufacturers,
                                                                     opt => opt.MapFrom(s => s.Items.Where(item => !string.IsNullOrWhiteSpace(item.ManufacturerModel.Name)).Select(item => item.ManufacturerModel)))
                                                          .ForMember(d => d.Vendors, opt => opt.MapFrom(s => s.Items.Where(item => !string.IsNullOrWhiteSpace(item.VendorModel.Name)).Select(item => item.VendorModel)));
            // Status color comes from GetOrderStatusColor. The icon is picked by a chain of
            // conditions: Complete, Cancelled and Processing each get their own glyph string, and
            // every other status falls through to the last one. The total is wrapped in a
            // PriceModel.
            CreateMap<OrderDto, OrderModel>().ForMember(d => d.OrderStatusColor, opt => opt.MapFrom(e => e.OrderStatusEnum.GetOrderStatusColor()))
                                             .ForMember(d => d.OrderStatusIcon,
                                                        opt => opt.MapFrom(s => s.OrderStatusEnum == OrderStatus.Complete ? "\uF00C" : s.OrderStatusEnum == OrderStatus.Cancelled ? "\uF00D" : s.OrderStatusEnum == OrderStatus.Processing ? "\uF013" : "\uF252"))
                                             .ForMember(d => d.OrderTotalValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.OrderTotalValue}));
            // Picture data is copied member by member with no custom rules.
            CreateMap<PictureModelDto, PictureModel>();
            CreateMap<ProductOverviewModelDto, ProductOverviewModel>();
            // Flattens a product overview into ProductSimpleModel by pulling image URLs from
            // DefaultPictureModel, review figures from ReviewOverviewModel and price data from
            // ProductPrice. Rating receives RatingSum as is, not divided by the review count. A
            // null Price becomes the text "0". If the discount percentage is a fractional type,
            // the int cast truncates it, so 12.7 becomes 12. Both the old price and the current
            // price are wrapped in PriceModel.
            CreateMap<ProductOverviewModelDto, ProductSimpleModel>().ForMember(d => d.FullSizeImageUrl, opt => opt.MapFrom(e => e.DefaultPictureModel.FullSizeImageUrl))
                                                                                        .ForMember(d => d.ImageUrl, opt => opt.MapFrom(e => e.DefaultPictureModel.ImageUrl))
                                                                                        .ForMember(d => d.NumberOfReviews, opt => opt.MapFrom(s => s.ReviewOverviewModel.TotalReviews))
                                                                                        .ForMember(d => d.Rating, opt => opt.MapFrom(s => s.ReviewOverviewModel.RatingSum))
                                                                                        .ForMember(d => d.DisableBuyButton, opt => opt.MapFrom(s => s.ProductPrice.DisableBuyButton))
                                                                                        .ForMember(d => d.OldPrice, opt => opt.MapFrom(e => e.ProductPrice.OldPrice))
                                                                                        .ForMember(d => d.ProductPrice, opt => opt.MapFrom(e => e.ProductPrice.Price ?? "0"))
                                                                                        .ForMember(d => d.DiscountPercent, opt => opt.MapFrom(s => (int)s.ProductPrice.DiscountPercentage))
                                                                                        .ForMember(d => d.AvailableForPreOrder, opt => opt.MapFrom(e => e.ProductPrice.AvailableForPreOrder))
                                                                                        .ForMember(d => d.OldPriceValue, opt => opt.MapFrom(e => new PriceModel { PriceValue = e.ProductPrice.OldPriceValue }))
                                                                                        .ForMember(d => d.ProductPriceValue, opt => opt.MapFrom(e => new PriceModel { PriceValue = e.ProductPrice.PriceValue }))
                                                                                        .ForMember(d => d.HasFromPrice, opt => opt.MapFrom(s => s.ProductPrice.HasFromPrice));
            CreateMap<ProductOverviewModelWithThumbsDto, ProductOverviewModelWithThumbs>();
            // DiscountPercent is kept as text here via ToString, unlike the int cast used for
            // ProductSimpleModel above.
            CreateMap<ProductOverviewProductPriceModelDto, ProductOverviewProductPriceModel>().ForMember(d => d.DiscountPercent, opt => opt.MapFrom(e => e.DiscountPercentage.ToString()))
                                                                                              .ForMember(d => d.OldPriceValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.OldPriceValue}))
                                                                                              .ForMember(d => d.PriceValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.PriceValue}));

            // RatingSum is cast to decimal so it fits the model's Rating member.
            CreateMap<ProductReviewOverviewModelDto, ProductReviewOverviewModel>().ForMember(d => d.Rating, opt => opt.MapFrom(s => (decimal)s.RatingSum));
            CreateMap<ResetPasswordDto, ResetPasswordModel>();
            CreateMap<ReviewNotificationModelDto, ReviewNotificationModel>();
            CreateMap<SaleOfTheDayOfferModelDto, SaleOfTheDayOfferModel>();
            CreateMap<SelectListItemDto, SelectListItem>();
            CreateMap<ShoppingCartItemsCountModelDto, ShoppingCartItemsCountModel>();
            // PictureUrl feeds ImageSource, and both hex color strings are turned into colors by
            // ColorExtensions.FromHex.
            CreateMap<StoryModelDto, StoryModel>().ForMember(d => d.ImageSource, opt => opt.MapFrom(s => s.PictureUrl))
                                                  .ForMember(d => d.ButtonColor, opt => opt.MapFrom(e => ColorExtensions.FromHex(e.ButtonColor)))
                                                  .ForMember(d => d.TextColor, opt => opt.MapFrom(e => ColorExtensions.FromHex(e.TextColor)));
            // The story period is converted with Convert.ToDecimal, so a Period of 24 gives 24m
            // for the hours member.
            CreateMap<StoriesModelDto, StoriesModel>().ForMember(d => d.StoriesDisplayFrequencyInHours, opt => opt.MapFrom(s => Convert.ToDecimal(s.Period)));
            CreateMap<SubscribeModelDto, SubscribeModel>();
            // Both subscription prices are wrapped in PriceModel.
            CreateMap<SubscriptionBenefitsDto, SubscriptionBenefitsModel>().ForMember(d => d.OldPriceValue, opt => opt.MapFrom(e => new PriceModel { PriceValue = e.OldPriceValue }))
                                                                           .ForMember(d => d.AdjustedPriceValue, opt => opt.MapFrom(e => new PriceModel { PriceValue = e.AdjustedPriceValue }));
            CreateMap<UrlRecordDto, UrlRecordModel>();
            CreateMap<VideoModelDto, VideoModel>();
            // Sliders is renamed to SlidesContainer; its elements are
            // WidgetZoneAnywhereSlidersModelDto.AnywhereSlidersModelDto, whose conversion is
            // declared on the next line.
            CreateMap<WidgetZoneAnywhereSlidersModelDto, AnywhereSlidersModel>().ForMember(d => d.SlidesContainer, opt => opt.MapFrom(s => s.Sliders));
            CreateMap<WidgetZoneAnywhereSlidersModelDto.AnywhereSlidersModelDto, AnywhereSlidersModel.AnywhereSlidersModelContainer>();
            // Carousels is renamed to Items; other members match by name.
            CreateMap<WidgetZoneJCarouselsModelDto, JCarouselsModel>().ForMember(d => d.Items, opt => opt.MapFrom(s => s.Carousels));

            // The Models.Orders prefix is needed because the imported namespaces contain more than
            // one AddressModel. FullName joins first and last name with one space. A null part
            // becomes empty text, so a missing last name leaves a trailing space. Each IsNotEmpty
            // flag is false for null, empty or whitespace-only values. Address1 is exposed as
            // StreetAddress.
            CreateMap<AddressDto, Models.Orders.AddressModel>().ForMember(d => d.FullName, opt => opt.MapFrom(s => $"{s.FirstName} {s.LastName}"))
                                                   .ForMember(d => d.IsNotEmptyCompany, opt => opt.MapFrom(s => !string.IsNullOrWhiteSpace(s.Company)))
                                                   .ForMember(d => d.IsNotEmptyCountryName, opt => opt.MapFrom(s => !string.IsNullOrWhiteSpace(s.CountryName)))
                                                   .ForMember(d => d.IsNotEmptyStateProvinceName, opt => opt.MapFrom(s => !string.IsNullOrWhiteSpace(s.StateProvinceName)))
                                                   .ForMember(d => d.IsNotEmptyCounty, opt => opt.MapFrom(s => !string.IsNullOrWhiteSpace(s.County)))
                                                   .ForMember(d => d.IsNotEmptyCity, opt => opt.MapFrom(s => !string.IsNullOrWhiteSpace(s.City)))
                                                   .ForMember(d => d.StreetAddress, opt => opt.MapFrom(s => s.Address1))
                                                   .ForMember(d => d.IsNotEmptyStreetAddress, opt => opt.MapFrom(s => !string.IsNullOrWhiteSpace(s.Address1)))
                                                   .ForMember(d => d.IsNotEmptyZipPostalCode, opt => opt.MapFrom(s => !string.IsNullOrWhiteSpace(s.ZipPostalCode)))
                                                   .ForMember(d => d.IsNotEmptyPhoneNumber, opt => opt.MapFrom(s => !string.IsNullOrWhiteSpace(s.PhoneNumber)))
                                                   .ForMember(d => d.IsNotEmptyFaxNumber, opt => opt.MapFrom(s => !string.IsNullOrWhiteSpace(s.FaxNumber)));

            // Shipping text is replaced by "Gratuit" only on an exact match of "0.00 lei" or "0,00
            // lei", which covers both decimal separators. Other forms of zero, such as "0 lei",
            // pass through unchanged. The subtotal, shipping, reward points, discount and total
            // amounts are each wrapped in PriceModel.
            CreateMap<OrderDetailsDto, Models.Orders.OrderDetailsModel>().ForMember(d => d.OrderStatusColor, opt => opt.MapFrom(e => e.OrderStatusEnum.GetOrderStatusColor()))
                                                           .ForMember(d => d.OrderShipping, opt => opt.MapFrom(s => s.OrderShipping != "0.00 lei" && s.OrderShipping != "0,00 lei" ? s.OrderShipping : "Gratuit"))
                                                           .ForMember(d => d.OrderSubtotalValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.OrderSubtotalValue}))
                                                           .ForMember(d => d.OrderShippingValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.OrderShippingValue}))
                                                           .ForMember(d => d.RedeemedRewardPointsAmountValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.RedeemedRewardPointsAmountValue}))
                                                           .ForMember(d => d.OrderTotalDiscountValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.OrderTotalDiscountValue}))
                                                           .ForMember(d => d.OrderTotalValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.OrderTotalValue}));

            // The return request maps below copy members by name.
            CreateMap<ReturnRequestModelDto, ReturnRequestModel>();

            // The GuestReturnRequest prefix is needed because Models.Orders, which is also
            // imported, has its own OrderDetailsModel.
            CreateMap<OrderDetailsModelDto, Models.GuestReturnRequest.OrderDetailsModel>();

            // The namespace prefixes tell this OrderItemDto and OrderItemModel apart from the
            // Sundries and GuestReturnRequest types of the same names. Unit price and subtotal are
            // wrapped in PriceModel.
            CreateMap<ApiClient.Dtos.Orders.OrderItemDto, Models.Orders.OrderItemModel>().ForMember(d => d.UnitPriceValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.UnitPriceValue}))
                                                     .ForMember(d => d.SubTotalValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.SubTotalValue}));

            // Guest return order items map by name into the GuestReturnRequest model, not the
            // Orders one.
            CreateMap<OrderItemModelDto, Models.GuestReturnRequest.OrderItemModel>();

            CreateMap<ReturnRequestReasonModelDto, ReturnRequestReasonModel>();

            CreateMap<ReturnRequestActionModelDto, ReturnRequestActionModel>();


            // The checkout maps from here copy members by name unless a ForMember follows.
            CreateMap<CoreAddressDto, CoreAddressModel>();
            CreateMap<CustomerInfoModelDto, CustomerInfoModel>();
            CreateMap<CoreCheckoutBillingAddressModelDto, CoreCheckoutBillingAddressModel>();
            CreateMap<CoreCheckoutConfirmModelDto, CoreCheckoutConfirmModel>();
            CreateMap<CoreCheckoutShippingAddressModelDto, CoreCheckoutShippingAddressModel>();
            CreateMap<CoreOnePageCheckoutModelDto, CoreOnePageCheckoutModel>();
            // The totals amounts are wrapped in PriceModel. Shipping follows the same rule as
            // order details: exactly "0.00 lei" or "0,00 lei" becomes "Gratuit", and any other
            // text is kept.
            CreateMap<CoreOrderTotalsModelDto, CoreOrderTotalsModel>().ForMember(d => d.SubtotalValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.SubtotalValue}))
                                                                      .ForMember(d => d.ShippingValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.ShippingValue}))
                                                                      .ForMember(d => d.DiscountValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.DiscountValue}))
                                                                      .ForMember(d => d.RedeemedRewardPointsAmountValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.RedeemedRewardPointsAmountValue}))
                                                                      .ForMember(d => d.OrderTotalValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.OrderTotalValue}))
                                                                      .ForMember(d => d.Shipping, opt => opt.MapFrom(s => s.Shipping != "0.00 lei" && s.Shipping != "0,00 lei" ? s.Shipping : "Gratuit"));
            // The DTO's Selected flag is renamed to IsSelected.
            CreateMap<CorePaymentMethodModelDto, CorePaymentMethodModel>().ForMember(d => d.IsSelected, opt => opt.MapFrom(s => s.Selected));
            CreateMap<CoreSelectPaymentMethodModelDto, CoreSelectPaymentMethodModel>();
            CreateMap<CoreSelectShippingMethodModelDto, CoreSelectShippingMethodModel>();

            // Selected becomes IsSelected, and the fee is wrapped in PriceModel.
            CreateMap<CoreShippingMethodModelDto, CoreShippingMethodModel>().ForMember(d => d.IsSelected, opt => opt.MapFrom(s => s.Selected))
                                                                            .ForMember(d => d.FeeValue, opt => opt.MapFrom(s => new PriceModel { PriceValue = s.FeeValue }));

            // The pickup fee is wrapped in PriceModel; other pickup point members map by name.
            CreateMap<PickupPointDto, PickupPointModel>().ForMember(d => d.PickupFeeValue, opt => opt.MapFrom(s => new PriceModel { PriceValue = s.PickupFeeValue }));


            // A second destination for SelectListItemDto besides SelectListItem above. The mapper
            // picks a map by the requested destination type, and Selected feeds IsSelected.
            CreateMap<SelectListItemDto, CoreSimpleDisplayAddress>().ForMember(d => d.IsSelected,
                                                                               opt => opt.MapFrom(s => s.Selected));
            CreateMap<AutocompleteItemModelDto, SearchAutocompleteItemModel>();
            CreateMap<PartnerApplyModelDto, PartnerApplyModel>();
            CreateMap<PartnerCategoryModelDto, PartnerCategoryModel>();
            CreateMap<PartnerDetailsModelDto, PartnerDetailsModel>();
            CreateMap<PartnerLandingModelDto, PartnerLandingModel>();
            CreateMap<PartnerModelDto, PartnerModel>();
            CreateMap<LockerModelDto, LockerModel>();
            CreateMap<ManufacturerModelDto, ManufacturerModel>();
            CreateMap<VendorModelDto, VendorModel>();
            // Flattens the subcategory picture by copying PictureModel's two URLs onto the simple
            // model.
            CreateMap<SubCategoryModelDto, SubcategorySimpleModel>().ForMember(d => d.FullSizeImageUrl, opt => opt.MapFrom(e => e.PictureModel.FullSizeImageUrl))
                                                                   .ForMember(d => d.ImageUrl, opt => opt.MapFrom(e => e.PictureModel.ImageUrl));
            CreateMap<DiscountInfoModelDto, DiscountInfoModel>();
            CreateMap<ProductReviewHelpfulnessModelDto, ProductReviewHelpfulnessModel>();
            // CustomerNameFirstLetter is the first character of the name, so a name starting with
            // M gives "M". A null or empty name gives an empty string instead of calling Substring
            // on it. WrittenOn is shifted with ToLocalTime into the time zone of the machine
            // running the app.
            CreateMap<ProductReviewModelDto, ProductReviewModel>().ForMember(d => d.CustomerNameFirstLetter, opt => opt.MapFrom(s => string.IsNullOrEmpty(s.CustomerName) ? string.Empty : s.CustomerName.Substring(0, 1)))
                                                                  .ForMember(d => d.WrittenOn, opt => opt.MapFrom(s => s.WrittenOn.ToLocalTime()));
            // Approved is true only when ApprovalStatus exactly equals "Aprobat" or "Approved".
            // The comparison is case-sensitive, so "approved", null or any other status yields
            // false.
            CreateMap<CustomerProductReviewModelDto, CustomerProductReviewModel>().ForMember(d => d.Approved, opt => opt.MapFrom(e => e.ApprovalStatus == "Aprobat" || e.ApprovalStatus == "Approved"));
            // Tier prices keep their other members and get PriceValue wrapped in PriceModel.
            CreateMap<TierPriceModelDto, TierPriceModel>().ForMember(d => d.PriceValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.PriceValue}));
            CreateMap<ManufacturerBriefInfoModelDto, ManufacturerBriefInfoModel>();
            CreateMap<ProductTagModelDto, ProductTagModel>();
            // Both prices are wrapped in PriceModel. IsConnectRole is true only for the exact,
            // case-sensitive role text "Connect". The role color string is converted with
            // ColorExtensions.FromHex.
            CreateMap<ProductDetailsModelDto.ProductPriceModelDto, ProductPriceModel>().ForMember(d => d.OldPriceValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.OldPriceValue}))
                                                                .ForMember(d => d.PriceValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.PriceValue}))
                                                                .ForMember(d => d.IsConnectRole, opt => opt.MapFrom(s => s.CustomerRole == "Connect"))
                                                                .ForMember(d => d.CustomerRoleColor, opt => opt.MapFrom(s => ColorExtensions.FromHex(s.CustomerRoleColor)));
            CreateMap<ProductSpecificationModelDto, ProductSpecificationModel>();
            // A blank ColorSquaresRgb is replaced with "#000000" before conversion, so this map
            // never hands FromHex an empty value. The price adjustment is wrapped in PriceModel.
            CreateMap<ProductAttributeValueModelDto, ProductAttributeValueModel>().ForMember(d => d.PriceAdjustmentValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.PriceAdjustmentValue}))
                                                                                  .ForMember(d => d.ColorSquaresRgb, opt => opt.MapFrom(e => ColorExtensions.FromHex(!string.IsNullOrWhiteSpace(e.ColorSquaresRgb) ? e.ColorSquaresRgb : "#000000")));
            CreateMap<ProductDetailsModelDto.ProductDetailsAttributeModelDto, ProductDetailsAttributeModel>();
            CreateMap<ProductSpecificationAttributeModelDto, ProductSpecificationAttributeModel>();
            CreateMap<ProductSpecificationAttributeGroupModelDto, ProductSpecificationAttributeGroupModel>();
            CreateMap<ProductSpecificationAttributeValueModelDto, ProductSpecificationAttributeValueModel>();
            // The product details map itself adds no rules; its members are matched by name.
            CreateMap<ProductDetailsModelDto, ProductDetailsModel>();

            // Topic colors go through ColorConvert.FromString rather than ColorExtensions.FromHex,
            // which the other color members in this profile use.
            CreateMap<TopicModelDto, TopicModel>()
                .ForMember(d => d.ButtonColor, opt => opt.MapFrom(s => ColorConvert.FromString(s.ButtonColor)))
                .ForMember(d => d.FontColor, opt => opt.MapFrom(s => ColorConvert.FromString(s.FontColor)));
            CreateMap<CustomerAddressEditModelDto, CustomerAddressEdit>();
            // Every monetary member of a cart line is wrapped in PriceModel: old price, subtotal,
            // subtotal before discount, product discount and discount.
            CreateMap<ShoppingCartItemModelDto, ShoppingCartItemModel>()
                .ForMember(d => d.OldPriceValue, opt => opt.MapFrom(e => new PriceModel { PriceValue = e.OldPriceValue }))
                .ForMember(d => d.SubtotalValue, opt => opt.MapFrom(e => new PriceModel { PriceValue = e.SubtotalValue }))
                .ForMember(d => d.SubtotalWithoutDiscountValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.SubtotalWithoutDiscountValue}))
                .ForMember(d => d.ProductDiscountValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.ProductDiscountValue}))
                .ForMember(d => d.DiscountValue, opt => opt.MapFrom(e => new PriceModel {PriceValue = e.DiscountValue}));
            // The service sheet and warranty models copy members by name.
            CreateMap<ServiceSheetModelDto, ServiceSheetModel>();
            CreateMap<CustomerWarrantyModelDto, CustomerWarrantyModel>();
            CreateMap<CustomerWarrantiesModelDto, CustomerWarrantiesModel>();
            // The filter maps from here down are plain name-matched copies.
            CreateMap<AttributeFilterGroupDto, AttributeFilterGroupModel>();
            CreateMap<AttributeFilterItemDto, AttributeFilterItemModel>();
            CreateMap<AttributeFilterModel7SpikesDto, AttributeFilterModel7SpikesModel>();
            CreateMap<FilterGroupModelDto, FilterGroupModel>();
            // The template name is trimmed, so stray whitespace around the API value is removed.
            CreateMap<CategoryDetailsDto, CategoryDetailsModel>().ForMember(d => d.CategoryTemplateName, opt => opt.MapFrom(s => s.CategoryTemplateName.Trim()));
            CreateMap<InStockFilterModel7SpikesDto, InStockFilterModel7SpikesModel>();
            CreateMap<ManufacturerFilterItemDto, ManufacturerFilterItemModel>();
            CreateMap<ManufacturerFilterModel7SpikesDto, ManufacturerFilterModel7SpikesModel>();
            CreateMap<OnSaleFilterModel7SpikesDto, OnSaleFilterModel7SpikesModel>();
            CreateMap<PriceRangeFilterModel7SpikesDto, PriceRangeFilterModel7SpikesModel>();
            CreateMap<PriceRangeDto, PriceRangeModel>();
            CreateMap<SpecificationFilterGroupDto, SpecificationFilterGroupModel>();
            CreateMap<SpecificationFilterItemDto, SpecificationFilterItemModel>();
            CreateMap<SpecificationFilterModel7SpikesDto, SpecificationFilterModel7SpikesModel>();
            CreateMap<VendorFilterItemDto, VendorFilterItemModel>();
            CreateMap<VendorFilterModel7SpikesDto, VendorFilterModel7SpikesModel>();
            // Find-order data copies by name.
            CreateMap<FindOrderModelDto, FindOrderModel>();
            // Gift prices are wrapped in PriceModel, while the outer gifts container on the next
            // line maps by name.
            CreateMap<GiftsModelDto.GiftModelDto, GiftModel>().ForMember(d => d.PriceValue, opt => opt.MapFrom(s => new PriceModel { PriceValue = s.PriceValue }));
            CreateMap<GiftsModelDto, GiftsModel>();
            CreateMap<CardModelDto, CardModel>();
            CreateMap<CardsModelDto, CardsModel>();
            // The attachment and card maps copy members by name.
            CreateMap<AttachmentPublicFullDto, AttachmentPublicFullModel>();
            CreateMap<AttachmentDto, AttachmentModel>();
            // The Sundries prefixes keep this OrderItemDto and OrderItemModel apart from the
            // Orders and GuestReturnRequest types that share those names.
            CreateMap<ApiClient.Dtos.Sundries.OrderItemDto, Models.Sundries.OrderItemModel>();
            // The shipment tracking maps copy details, status events and tracker data by name with
            // no custom rules.
            CreateMap<ShipmentDetailsDto, ShipmentDetailsModel>();
            CreateMap<ShipmentStatusEventDto, ShipmentStatusEventModel>();
            CreateMap<ShipmentTrackerDto, ShipmentTrackerModel>();
        }
    }
}
