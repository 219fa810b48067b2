/*
 * Registers AutoMapper maps between API DTOs and models for stories, subscriptions, sliders,
 * carousels, addresses, media, orders, products, settings, cart, SMS, stores, sitemaps, users,
 * vendors, loyalty and working days. Most are plain member-name maps, and many add ReverseMap so
 * the same pair also converts models back into DTOs. The custom parts pick fallback colors from
 * application resources, split subscription prices into display parts, and turn non-positive
 * prices into null. They also convert product attribute and tier price lists through ApiDtoHelpers
 * and use ForPath to fill nested DTO objects in the model-to-DTO direction. The story color map
 * reads Application.Current resources each time a story is mapped.
 */
using AutoMapper;
using DalvoZo.Core.Models.Banners;
using DalvoZo.Core.Models.Product;
using DalvoZo.Core.Models.Specifications;
using DalvoZo.Core.Models.Stores;
using DalvoZo.Core.ApiClient.Dtos.Banners;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Dtos.ExternalAuths;
using DalvoZo.Core.ApiClient.Dtos.ExternalAuths.Requests;
using DalvoZo.Core.ApiClient.Dtos.Media;
using DalvoZo.Core.ApiClient.Dtos.Orders;
using DalvoZo.Core.ApiClient.Dtos.Orders.Requests;
using DalvoZo.Core.ApiClient.Dtos.Orders.Response;
using DalvoZo.Core.ApiClient.Dtos.Products;
using DalvoZo.Core.ApiClient.Dtos.Product;
using DalvoZo.Core.ApiClient.Dtos.Settings;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;
using DalvoZo.Core.ApiClient.Dtos.Specifications;
using DalvoZo.Core.ApiClient.Dtos.Stores;
using DalvoZo.Core.ApiClient.Dtos.Stories;
using DalvoZo.Core.ApiClient.Dtos.VendorReviews;
using DalvoZo.Core.ApiClient.Dtos.Vendors;
using DalvoZo.Core.Enums;
using DalvoZo.Core.Models.Cart.Requests;
using DalvoZo.Core.Models.ChangeEmail;
using DalvoZo.Core.Models.ChangePassword;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Models.ExternalAuths;
using DalvoZo.Core.Models.ExternalAuths.Requests;
using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Models.Orders;
using DalvoZo.Core.Models.Orders.Requests;
using DalvoZo.Core.Models.Orders.Response;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.Query;
using DalvoZo.Core.Services.Models;
using DalvoZo.Core.Utilities;
using DalvoZo.Core.Models.Settings;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.Models.Sitemap;
using DalvoZo.Core.Models.Slots;
using DalvoZo.Core.Models.Sms;
using DalvoZo.Core.Models.Stories;
using DalvoZo.Core.Models.Vendors;
using DalvoZo.Core.Models.VendorReviews;
using DalvoZo.Core.Models.WorkingDays;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Maps;
using SortProductsModel = DalvoZo.Core.Models.Products.SortProductsModel;
using WorkingDayModel = DalvoZo.Core.Models.WorkingDays.WorkingDayModel;
using Xamarin.Forms;

namespace DalvoZo.Core.Mapping
{
    public sealed class DomainToModelMappingProfile : Profile
    {
        public DomainToModelMappingProfile()
        {
            // A story color is used only when it is non-blank and Color.FromHex does not yield
            // Color.Default. Otherwise the button falls back to the PrimaryColor resource and the
            // text to WhiteColor. The lookup runs at mapping time, so Application.Current must
            // exist and hold both keys as Color values, or the resource indexer or the cast
            // throws.
            CreateMap<StoryModelDto, StoryModel>()
                .ForMember(s => s.ButtonColor, map => map.MapFrom(s => !string.IsNullOrWhiteSpace(s.ButtonColor) && Color.FromHex(s.ButtonColor) != Color.Default ? Color.FromHex(s.ButtonColor) : Color.FromHex(((Color)Application.Current.Resources["PrimaryColor"]).ToHex())))
                .ForMember(s => s.TextColor, map => map.MapFrom(s => !string.IsNullOrWhiteSpace(s.TextColor) && Color.FromHex(s.TextColor) != Color.Default ? Color.FromHex(s.TextColor) : Color.FromHex(((Color)Application.Current.Resources["WhiteColor"]).ToHex())));
            // Unlike the product price maps, these prices are truncated first and only the
            // fraction is rounded. For 12.347, IntegerPart is "12", and 0.347 rounds to 0.35,
            // times 100 gives DecimalPart "35". A value of zero or below gives null instead of a
            // PriceModel.
            CreateMap<SubscriptionBenefitsDto, SubscriptionBenefitsModel>()
                .ForMember(s => s.Price, map => map.MapFrom(s => s.OldPriceValue <= 0 ? null : new PriceModel
                {
                    DecimalValue = s.OldPriceValue,
                    IntegerPart = string.Format("{0:0}", Math.Truncate(s.OldPriceValue)),
                    DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.OldPriceValue - Math.Truncate(s.OldPriceValue), 2) * 100))
                }))
                .ForMember(s => s.AdjustedPrice, map => map.MapFrom(s => s.AdjustedPriceValue <= 0 ? null : new PriceModel
                {
                    DecimalValue = s.AdjustedPriceValue,
                    IntegerPart = string.Format("{0:0}", Math.Truncate(s.AdjustedPriceValue)),
                    DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.AdjustedPriceValue - Math.Truncate(s.AdjustedPriceValue), 2) * 100))
                }));

            #region Advertisements

            // The API's Sliders collection is exposed under the model's AnywhereSiders name.
            CreateMap<WidgetZoneAnywhereSlidersModelDto, AnywhereSlidersModel>()
                .ForMember(s => s.AnywhereSiders, map => map.MapFrom(s => s.Sliders));

            // The nested slider container pair maps both ways by member name.
            CreateMap<WidgetZoneAnywhereSlidersModelDto.AnywhereSlidersModelDto, AnywhereSlidersModel.AnywhereSlidersModelContainer>()
                .ReverseMap();

            #endregion Advertisements

            #region Carousel

            // Carousels are exposed as Container. ReverseMap lets a JCarouselsModel be mapped back
            // into the widget-zone DTO.
            CreateMap<WidgetZoneJCarouselsModelDto, JCarouselsModel>()
                .ForMember(s => s.Container, map => map.MapFrom(s => s.Carousels))
                .ReverseMap();

            CreateMap<JCarouselsModelDto, JCarouselModel>()
                .ReverseMap();

            #endregion Carousel

            #region Common

            // FullName joins first and last name with one space, so "Ana" and "Ruiz" give "Ana
            // Ruiz"; a null first name gives " Ruiz". Each Available flag is true only for a
            // non-blank field, and FullAddress holds just Address1.
            CreateMap<AddressDto, AddressModel>()
                .ForMember(s => s.FullName, map => map.MapFrom(s => $"{s.FirstName} {s.LastName}"))
                .ForMember(
                    s => s.CompanyAvailable,
                    map => map.MapFrom(s => !string.IsNullOrWhiteSpace(s.Company)))
                .ForMember(
                    s => s.CountryAvailable,
                    map => map.MapFrom(s => !string.IsNullOrWhiteSpace(s.CountryName)))
                .ForMember(
                    s => s.StateProvinceAvailable,
                    map => map.MapFrom(s => !string.IsNullOrWhiteSpace(s.StateProvinceName)))
                .ForMember(
                    s => s.CountyAvailable,
                    map => map.MapFrom(s => !string.IsNullOrWhiteSpace(s.County)))
                .ForMember(
                    s => s.CityAvailable,
                    map => map.MapFrom(s => !string.IsNullOrWhiteSpace(s.City)))
                .ForMember(
                    s => s.FullAddress,
                    map => map.MapFrom(s => s.Address1))
                .ForMember(
                    s => s.Address1Available,
                    map => map.MapFrom(s => !string.IsNullOrWhiteSpace(s.Address1)));

            #endregion Common

            #region ContactUs

            // The contact-us response maps both ways by member name.
            CreateMap<ContactUsResponse, ContactUsResponseModel>()
                .ReverseMap();

            #endregion ContactUs

            #region ExternalAuths

            // The register result maps only from API to model. ExternalAuthModel gets two explicit
            // one-way maps instead of ReverseMap, covering both directions.
            CreateMap<ExternalAuthRegisterResultApiModel, ExternalAuthRegisterResultModel>();
            CreateMap<ExternalAuthApiModel, ExternalAuthModel>();
            CreateMap<ExternalAuthModel, ExternalAuthApiModel>();

            #endregion ExternalAuths

            #region Folder

            // Image becomes OriginalImage, Thumb becomes DefaultImage, alt and title text are read
            // from the nested Attributes, and DisplayOrder becomes OrderNumber. ReverseMap
            // registers the model-to-DTO direction.
            CreateMap<ProductMultimediaDto, MediaModel>()
                .ForMember(m => m.OriginalImage, map => map.MapFrom(m => m.Image))
                .ForMember(m => m.DefaultImage, map => map.MapFrom(s => s.Thumb))
                .ForMember(m => m.Alt, map => map.MapFrom(s => s.Attributes.Alt))
                .ForMember(m => m.Title, map => map.MapFrom(s => s.Attributes.Title))
                .ForMember(m => m.OrderNumber, map => map.MapFrom(s => s.DisplayOrder))
                .ReverseMap();
            // The generic multimedia DTO converts to the product multimedia DTO and back, with its
            // Attributes handled by the attributes map below.
            CreateMap<MultimediaDto, ProductMultimediaDto>()
                .ForMember(s => s.Attributes, map => map.MapFrom(s => s.Attributes))
                .ReverseMap();
            CreateMap<MultimediaAttributesDto, MultimediaAttributes>()
                .ReverseMap();

            #endregion Folder

            #region Orders

            // One totals DTO feeds both the totals model and the sales statistics model, and each
            // pair also maps back.
            CreateMap<OrderTotalModelDto, OrderTotalModel>()
                .ReverseMap();
            CreateMap<OrderTotalModelDto, SalesStatisticsModel>()
                .ReverseMap();
            CreateMap<OrderModelDto, OrderModel>()
                .ReverseMap();
            CreateMap<OrderModelDto, OrderResponseModel>()
                .ReverseMap();

            CreateMap<OrderProductModelDto, OrderProductModel>()
                .ReverseMap();

            CreateMap<TrackOrderDto, RequestTrackOrderModel>()
                .ReverseMap();

            CreateMap<ResponseTrackModelDto, TrackOrderModel>()
                .ReverseMap();

            // ForPath after ReverseMap configures only the model-to-DTO direction: the flat
            // CustomerId and CustomerFullName are written into the nested Customer object. The
            // DTO-to-model direction relies on AutoMapper flattening, which matches CustomerId to
            // Customer.Id by name.
            CreateMap<OrderDetailModelDto, OrderDetailModel>()
                .ReverseMap()
                .ForPath(od => od.Customer.Id, map => map.MapFrom(s => s.CustomerId))
                .ForPath(od => od.Customer.FullName, map => map.MapFrom(s => s.CustomerFullName));

            // This follows the order detail pattern: when a model is turned back into a DTO, the
            // flat ShippingAddressId and PickUpAddressId fill the Id of the nested address
            // objects.
            CreateMap<SubmitShipmentAddressDto, SubmitShipmentAddressModel>()
                .ReverseMap()
                .ForPath(od => od.ShippingAddress.Id, map => map.MapFrom(s => s.ShippingAddressId))
                .ForPath(od => od.PickUpAddress.Id, map => map.MapFrom(s => s.PickUpAddressId));

            #endregion Orders

            #region Products

            // SpecificationGroupAvailable is true when at least one group exists. ShippingPrice is
            // true only for a product without free shipping and with a zero free-shipping quantity
            // threshold, so a threshold of 5 gives false. Prices whose DecimalValue is not
            // positive become null. An empty attribute list yields a new empty list, and a
            // non-empty one is converted item by item through
            // ApiDtoHelpers.MapProductAttributeModel.
            CreateMap<ProductDto, ProductModel>()
                .ForMember(
                    s => s.SpecificationGroups,
                    map => map.MapFrom(s => s.SpecificationAttributeGroups))
                .ForMember(
                    s => s.FilteringSpecifications,
                    map => map.MapFrom(s => s.SpecificationAttributes))
                .ForMember(
                    s => s.AttributesXml,
                    map => map.MapFrom(s => s.AttributesXml))
                .ForMember(
                    s => s.SpecificationGroupAvailable,
                    map => map.MapFrom(s => s.SpecificationAttributeGroups.Count > 0))
                .ForMember(
                    s => s.ShippingPrice,
                    map => map.MapFrom(s => !s.IsFreeShipping && s.FreeShippingForQuantityEqualOrGreaterOf == 0))
                .ForMember(
                    s => s.AdjustedPrice,
                    map => map.MapFrom(s => s.AdjustedPrice.DecimalValue > 0 ? s.AdjustedPrice : null))
                .ForMember(
                    s => s.OldPrice,
                    map => map.MapFrom(s => s.OldPrice.DecimalValue > 0 ? s.OldPrice : null))
                .ForMember(
                    s => s.ProductAttributes,
                    map => map.MapFrom(s => s.ProductAttributes.Any() ? s.ProductAttributes.ConvertAll(ApiDtoHelpers.MapProductAttributeModel) : new List<ProductAttributeModel>()));

            // The detail DTO uses the same rules as the ProductDto map, with ReverseMap added for
            // the opposite direction.
            CreateMap<ProductDetailModelDto, ProductModel>()
                .ForMember(
                    s => s.SpecificationGroups,
                    map => map.MapFrom(s => s.SpecificationAttributeGroups))
                .ForMember(
                    s => s.FilteringSpecifications,
                    map => map.MapFrom(s => s.SpecificationAttributes))
                .ForMember(
                    s => s.SpecificationGroupAvailable,
                    map => map.MapFrom(s => s.SpecificationAttributeGroups.Count > 0))
                .ForMember(
                    s => s.ShippingPrice,
                    map => map.MapFrom(s => !s.IsFreeShipping && s.FreeShippingForQuantityEqualOrGreaterOf == 0))
                .ForMember(
                    s => s.AdjustedPrice,
                    map => map.MapFrom(s => s.AdjustedPrice.DecimalValue > 0 ? s.AdjustedPrice : null))
                .ForMember(
                    s => s.OldPrice,
                    map => map.MapFrom(s => s.OldPrice.DecimalValue > 0 ? s.OldPrice : null))
                .ForMember(
                    s => s.ProductAttributes,
                    map => map.MapFrom(s => s.ProductAttributes.Any() ? s.ProductAttributes.ConvertAll(ApiDtoHelpers.MapProductAttributeModel) : new List<ProductAttributeModel>()))
                .ForMember(
                    s => s.AttributesXml,
                    map => map.MapFrom(s => s.AttributesXml))
                .ReverseMap();

            // Prices and quantity are read from the nested TierPrice, and a price whose
            // DecimalValue is zero or negative becomes null.
            CreateMap<ProductAttributeOptionValueDto, TierPricesModel>()
                .ForMember(
                    s => s.AdjustedPrice,
                    map => map.MapFrom(s => s.TierPrice.AdjustedPrice.DecimalValue > 0 ? s.TierPrice.AdjustedPrice : null))
                .ForMember(
                    s => s.OldPrice,
                    map => map.MapFrom(s => s.TierPrice.OldPrice.DecimalValue > 0 ? s.TierPrice.OldPrice : null))
                .ForMember(
                    s => s.Quantity,
                    map => map.MapFrom(s => s.TierPrice.Quantity));

            // The reverse direction is written by hand with ForPath, which writes the flat model
            // values into the nested TierPrice object.
            CreateMap<TierPricesModel, ProductAttributeOptionValueDto>()
                .ForPath(
                    s => s.TierPrice.AdjustedPrice,
                    map => map.MapFrom(s => s.AdjustedPrice))
                .ForPath(
                    s => s.TierPrice.OldPrice,
                    map => map.MapFrom(s => s.OldPrice))
                .ForPath(
                    s => s.TierPrice.Quantity,
                    map => map.MapFrom(s => s.Quantity));

            // Stock becomes Quantity. An empty tier price list gives null, while the attribute
            // maps below use an empty list for no values; a non-empty list goes through
            // ApiDtoHelpers.MapTierPricesDtoToTierPricesModel.
            CreateMap<ProductAttributeOptionValueDto, ProductAttributeValueModel>()
                .ForMember(
                    s => s.ColorSquaresRgb,
                    map => map.MapFrom(s => s.ColorSquaresRgb))
                .ForMember(
                    s => s.ImageSquaresPath,
                    map => map.MapFrom(s => s.ImageSquaresPath))
                .ForMember(
                    s => s.Quantity,
                    map => map.MapFrom(s => s.Stock))
                .ForMember(
                    s => s.TierPrices,
                    map => map.MapFrom(s => s.TierPrices.Any() ? s.TierPrices.ConvertAll(ApiDtoHelpers.MapTierPricesDtoToTierPricesModel) : null));

            // This mirrors the map above: Quantity goes back to Stock, and tier prices are
            // converted back through ApiDtoHelpers or become null when the list is empty.
            CreateMap<ProductAttributeValueModel, ProductAttributeOptionValueDto>()
                .ForMember(
                    s => s.ColorSquaresRgb,
                    map => map.MapFrom(s => s.ColorSquaresRgb))
                .ForMember(
                    s => s.ImageSquaresPath,
                    map => map.MapFrom(s => s.ImageSquaresPath))
                .ForMember(
                    s => s.Stock,
                    map => map.MapFrom(s => s.Quantity))
                .ForMember(
                    s => s.TierPrices,
                    map => map.MapFrom(s => s.TierPrices.Any() ? s.TierPrices.ConvertAll(ApiDtoHelpers.MapTierPricesModelToTierPricesDto) : null));

            // Each value goes through ApiDtoHelpers.MapProductAttributeOptionValueDto. An empty
            // source list yields a new empty list, so Values is not null whenever the source list
            // exists.
            CreateMap<ProductAttributeDto, ProductAttributeModel>()
                .ForMember(
                    s => s.AttributeControlType,
                    map => map.MapFrom(s => s.AttributeControlType))
                .ForMember(
                    s => s.IsRequired,
                    map => map.MapFrom(s => s.IsRequired))
                .ForMember(
                    s => s.DefaultValue,
                    map => map.MapFrom(s => s.DefaultValue))
                .ForMember(
                    s => s.Values,
                    map => map.MapFrom(s => s.Values.Any() ? s.Values.ConvertAll(ApiDtoHelpers.MapProductAttributeOptionValueDto) : new List<ProductAttributeValueModel>()));

            // This reverses the attribute map, converting each value with
            // ApiDtoHelpers.MapProductAttributeValueModelToDto and falling back to an empty DTO
            // list.
            CreateMap<ProductAttributeModel, ProductAttributeDto>()
                .ForMember(
                    s => s.AttributeControlType,
                    map => map.MapFrom(s => s.AttributeControlType))
                .ForMember(
                    s => s.IsRequired,
                    map => map.MapFrom(s => s.IsRequired))
                .ForMember(
                    s => s.DefaultValue,
                    map => map.MapFrom(s => s.DefaultValue))
                .ForMember(
                    s => s.Values,
                    map => map.MapFrom(s => s.Values.Any() ? s.Values.ConvertAll(ApiDtoHelpers.MapProductAttributeValueModelToDto) : new List<ProductAttributeOptionValueDto>()));

            // Sort settings and their options map both ways by member name.
            CreateMap<SortDto, SortProductsModel>()
                .ReverseMap();
            CreateMap<SortOptionDto, SortOptionModel>()
                .ReverseMap();

            // Cart quantity updates and cart items map both ways by member name.
            CreateMap<UpdateCartItemQuantityApiModel, UpdateCartItemQuantityModel>()
               .ReverseMap();
            CreateMap<CartItemApiModel, CartItemModel>()
                .ReverseMap();

            // Search query parameters convert to the search API model and on to the result model,
            // each pair also mapping back.
            CreateMap<ProductSearchQueryParameters, ProductSearchApiModel>()
                .ReverseMap();

            CreateMap<ProductSearchApiModel, ProductSearchResultApiModelModel>()
                .ReverseMap();

            CreateMap<ProductsOverviewDto, ProductsOverview>()
                .ReverseMap();
            CreateMap<ProductDetailModelDto, ProductDetail>()
                .ReverseMap();

            // Map items and their coordinates convert to and from the Xamarin.Forms.Maps types by
            // member name.
            CreateMap<ProductMapDto, MapItem>()
                .ReverseMap();
            CreateMap<MapLatLngDto, Position>()
                .ReverseMap();

            CreateMap<ProductPriceModelDto, ProductPriceModel>()
                .ReverseMap();

            CreateMap<FilteringSpecificationQueryParameters, FilteringSpecificationApiModel>()
                .ReverseMap();

            CreateMap<SearchBoxModelDto, SearchBoxModel>()
                .ReverseMap();

            #endregion Products

            #region Reviews

            // One vendor review API model feeds both the display model and the update model.
            CreateMap<VendorReviewApiModel, VendorReviewModel>().ReverseMap();
            CreateMap<VendorReviewApiModel, UpdVendorReviewModel>().ReverseMap();

            #endregion Reviews

            #region Settings

            // Settings DTOs for attributes, home page tiles and tags, reviews and themes map both
            // ways by member name.
            CreateMap<GenericAttributeSearchApiModel, GenericAttributeSearchModel>().ReverseMap();
            CreateMap<GenericAttributeApiModel, GenericAttributeModel>().ReverseMap();
            CreateMap<HomePageCategoryTileDto, HomePageCategoryTileModel>()
                .ReverseMap();
            CreateMap<HomePageProductTagsSettingsDto, HomePageProductTagsSettings>()
                .ReverseMap();

            CreateMap<ProductReviewsSettingsDto, ProductReviewsSettings>()
                .ReverseMap();
            CreateMap<CurrentThemeSettingApiModel, CurrentThemeSettingModel>().ReverseMap();
            CreateMap<NopCSSThemeSystemApiModel, CurrentThemeSystemModel>().ReverseMap();

            #endregion Settings

            #region ShoppingCart

            // Cart, add-to-cart and shipping estimate requests and responses map both ways by
            // member name.
            CreateMap<ShoppingCartResponse, ShoppingCartResponseModel>().ReverseMap();
            CreateMap<AddToCartResponse, AddToCartResponseModel>().ReverseMap();
            CreateMap<AddToCartRequestApiModel, AddToCartRequestModel>().ReverseMap();
            CreateMap<EstimateShippingResponse, EstimateShippingResponseModel>().ReverseMap();

            #endregion ShoppingCart

            #region Sms

            // SMS send, resend and validation responses map both ways by member name.
            CreateMap<SmsSentResponse, SmsSentModel>()
                .ReverseMap();

            CreateMap<SmsResendResponse, SmsResendModel>()
                .ReverseMap();

            CreateMap<ValidateSmsSentResponse, ValidateSmsSentModel>()
                .ReverseMap();

            #endregion Sms

            #region Store

            // StoreName feeds Name and Address feeds StoreAddress; other members match by name,
            // and ReverseMap registers the opposite direction.
            CreateMap<StoreWithCoordinatesDto, StoreWithCoordinatesModel>()
                .ForMember(
                    s => s.Name, map => map.MapFrom(s => s.StoreName))
                .ForMember(
                    s => s.StoreAddress, map => map.MapFrom(s => s.Address))
                .ForMember(
                    s => s.Name, map => map.MapFrom(s => s.StoreName))
                .ReverseMap();

            // StoreProductsOnHomepage becomes HomepageProducts.
            CreateMap<StoreMobileSettingsDto, StoreMobileSettingsModel>()
                .ForMember(s => s.HomepageProducts, map => map.MapFrom(s => s.StoreProductsOnHomepage))
                .ReverseMap();

            CreateMap<LayoutSettingDto, LayoutSettingModel>()
                .ReverseMap();

            CreateMap<ActiveThemeApiModel, ActiveThemeModel>()
                .ReverseMap();

            CreateMap<StoreUpdatesSettingsApiModel, StoreUpdatesSettingsModel>()
                .ReverseMap();

            CreateMap<ResponseParameter, ApiResponseModel>()
                .ReverseMap();

            // Update messages and update info map only from DTO to model, with no ReverseMap.
            CreateMap<StoreUpdateMessageDto, StoreUpdateMessageModel>();
            CreateMap<StoreUpdateInfoDto, StoreUpdateInfoModel>();

            #endregion Store

            #region Topic

            // Sitemap, topic and vendor sitemap models map both ways by member name.
            CreateMap<SitemapApiModel, SitemapModel>()
                .ReverseMap();
            CreateMap<SitemapTopicApiModel, SitemapTopicModel>()
                .ReverseMap();
            CreateMap<VendorSitemapApiModel, VendorSitemapModel>()
                .ReverseMap();

            #endregion Topic

            #region User

            // Registration, login, language, password, email and customer maps are plain two-way
            // member-name maps.
            CreateMap<UserRequestRegisterApiModel, UserRequestRegisterModel>()
                .ReverseMap();

            CreateMap<UserRequestRegisterResultApiModel, UserRequestRegisterResultModel>()
                .ReverseMap();

            CreateMap<LoginModelApiModel, LoginModel>()
                .ReverseMap();

            CreateMap<LoginResultApiModel, LoginResultModel>()
                .ReverseMap();

            CreateMap<KeyValueSearchApiModel, KeyValueSearchModel>()
                .ReverseMap();
            CreateMap<CurrentLanguageApiModel, CurrentLanguageModel>()
                .ReverseMap();

            CreateMap<ResetPasswordResultApiModel, PasswordResultModel>()
                .ReverseMap();

            CreateMap<ChangePasswordResultApiModel, ChangePasswordResultModel>()
                .ReverseMap();

            CreateMap<ChangeEmailResultApiModel, ChangeEmailModel>()
                .ReverseMap();

            CreateMap<UserSearchModel, UserSearchApiModel>()
                .ReverseMap();

            CreateMap<CurrentCustomerAddressDto, CurrentCustomerAddressModel>()
                .ReverseMap();
            CreateMap<CurrentCustomerDto, CurrentCustomerModel>()
                .ReverseMap();

            CreateMap<CurrentCustomerAvatarApiModel, CurrentCustomerAvatarModel>()
                .ReverseMap();

            CreateMap<CurrentCustomerModelManagementApiModel, CurrentCustomerModelManagementModel>()
                .ReverseMap();

            CreateMap<CurrentCustomerModelManagementApiModel, ChangePasswordModel>()
                .ReverseMap();

            CreateMap<CustomerInformationDto, CustomerInfoModel>()
                .ReverseMap();
            // A null Address is replaced by an empty CustomerInformationAddressSectionDto. That
            // object is created once when the profile is built, so every mapping that substitutes
            // it receives the same instance.
            CreateMap<CustomerInfoModel, CustomerInformationDto>()
                .ForMember(dest => dest.Address, opt => opt.NullSubstitute(new CustomerInformationAddressSectionDto()));

            CreateMap<CustomerInformationAddressSectionDto, CustomerInformationAddressSectionModel>()
                .ReverseMap();
            CreateMap<CustomerMobileInformationDto, CustomerMobileInfoModel>()
                .ReverseMap();
            CreateMap<UserSearchModel, UserSearchApiModel>()
                .ReverseMap();

            #endregion User

            #region Vendors

            // ConstructUsing builds the VendorModel with its Id, the result of
            // OpenCloseTimeMessage() and the result of TimeOpenToClose56Cut(3). AutoMapper then
            // fills the remaining members by name on that instance.
            CreateMap<VendorDto, VendorModel>()
                .ConstructUsing(v => new VendorModel
                {
                    Id = v.Id,
                    OpenCloseTimeMessage = v.OpenCloseTimeMessage(),
                    TimeOpenToClose56Cut = v.TimeOpenToClose56Cut(3),
                });

            // The single Query string feeds both Name and Keywords, so a query of "pizza" sets
            // both to "pizza".
            CreateMap<VendorsSearchModel, VendorFilterDto>()
                .ForMember(s => s.Name, opt => opt.MapFrom(src => src.Query))
                .ForMember(s => s.Keywords, opt => opt.MapFrom(src => src.Query));

            // Coordinates also convert to and from Locale, as well as to Position above.
            CreateMap<MapLatLngDto, Locale>()
               .ReverseMap();

            #endregion Vendors

            #region Cart

            // Cart request, response and item models map both ways by member name.
            CreateMap<AddProductToCartRequestModel, AddProductToCartRequestDto>()
                .ReverseMap();
            CreateMap<CartResponseModel, CartResponseDto>()
                .ReverseMap();
            CreateMap<CartItemModel, CartItemDto>()
                .ReverseMap();

            // CartItem on the model becomes CartProduct on the DTO, and ReverseMap covers the
            // DTO-to-model direction.
            CreateMap<CartItemUpdateResponseModel, CartItemUpdateResponseDto>()
                .ForMember(c => c.CartProduct, map => map.MapFrom(opt => opt.CartItem))
                .ReverseMap();
            CreateMap<CartResponseModel, CartResponseDto>()
                .ReverseMap();

            #endregion Cart

            #region OrderNote

            // Order notes map both ways by member name.
            CreateMap<OrderNoteModel, OrderNoteDto>()
                .ReverseMap();

            #endregion OrderNote

            #region LoyaltyRewardProgram

            // Loyalty program and current user loyalty models map both ways by member name.
            CreateMap<LoyaltyRewardProgramModelDto, LoyaltyRewardProgramModel>()
                .ReverseMap();
            CreateMap<CurrentUserLoyaltyModelDto, CurrentUserLoyaltyModel>()
                .ReverseMap();

            #endregion LoyaltyRewardProgram

            #region WorkingDay

            // Working day, start/end time and open/close time models map both ways by member name.
            CreateMap<WorkingDayModelDto, WorkingDayModel>()
                .ReverseMap();

            CreateMap<StartEndTimeModelDto, StartEndTimeModel>()
                .ReverseMap();

            CreateMap<OpenCloseTimeModelDto, OpenCloseTimeModel>()
                .ReverseMap();
            #endregion WorkingDay
        }
    }
}
