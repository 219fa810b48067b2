/*
 * Configures AutoMapper maps that turn API DTOs into UI models for brands, categories, cities,
 * settings, cart items, products, gifts, search results and shopping carts, and maps the
 * filter-panel types in both directions. Most maps copy members whose names match. The ForMember
 * calls trim display names, shorten product titles through TrimTitle, derive colours and page
 * counts, and turn positive amounts into a PriceModel that holds the value, its integer part and a
 * two-digit decimal part. The maps only take effect after the profile is added to an AutoMapper
 * configuration, and later Map calls then use them.
 */
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Categories;
using DalvoZo.Core.ApiClient.Dtos.Configuration;
using DalvoZo.Core.ApiClient.Dtos.CustomerServices;
using DalvoZo.Core.ApiClient.Dtos.Gifts;
using DalvoZo.Core.ApiClient.Dtos.NewsletterBoxes;
using DalvoZo.Core.ApiClient.Dtos.News;
using DalvoZo.Core.ApiClient.Dtos.Products;
using DalvoZo.Core.ApiClient.Dtos.Security;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;
using DalvoZo.Core.ApiClient.Dtos.Settings;
using DalvoZo.Core.BusinessLogicLayer;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Configuration;
using DalvoZo.Core.Models.CustomerServices;
using DalvoZo.Core.Models.Gifts;
using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Models.News;
using DalvoZo.Core.Models.NewsletterBoxes;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.RecentlyProd;
using DalvoZo.Core.Models.Security;
using DalvoZo.Core.Models.Settings;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.Models.SevenSpikes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalvoZo.Core.Mapping
{
    public sealed partial class DomainToModelMappingProfile: Profile
    {
        /// <summary>
        /// Each CreateMap call below adds one source-to-destination map to this profile. ReverseMap
        /// also adds the opposite direction, with members matched by name.
        /// </summary>
        public DomainToModelMappingProfile()
        {
            // Brand names are trimmed of surrounding whitespace, and the logo comes from the
            // cached static file URL rather than from a member named Logo.
            CreateMap<BrandDto, BrandModel>()
             .ForMember(m => m.Name, d => d.MapFrom(s => s.BrandName.Trim()))
             .ForMember(m => m.Logo, d => d.MapFrom(s => s.PictureStaticFileCacheDefaultUrlPathUrl));

            // HasSubcategories is true as soon as SubCategories holds one element; the category
            // name is trimmed.
            CreateMap<CategoryDto, CategoryModel>()
                .ForMember(m => m.HasSubcategories, d => d.MapFrom(s => s.SubCategories.Any() == true))
                .ForMember(m => m.Name, d => d.MapFrom(s => s.CategoryName.Trim()));


            CreateMap<CurrentUserSettingsDto, CurrentUserSettingsModel>()
                .ForMember(m => m.Name, d => d.MapFrom(s => s.Name.Trim()));

            CreateMap<ManufacturerDto, ManufacturerModel>()
                .ForMember(m => m.Name, d => d.MapFrom(s => s.ManufacturerName.Trim()));

            CreateMap<LanguageDto, LanguageModel>().ReverseMap();

            CreateMap<BoxModelDto, BoxModel>();

            // FullName joins prefix and city with one space and then trims, so an empty prefix
            // leaves no leading space: PrefixType "" and CityName "Cluj" give " Cluj", then
            // "Cluj". Moving is true only when DeliveryPricingTypeId equals 2.
            CreateMap<CitiesDto, CityModel>()
                .ForMember(m => m.FullName,
                    d => d.MapFrom(s => string.Format("{0} {1}", s.PrefixType, s.CityName).Trim()))
                .ForMember(m => m.Moving, d => d.MapFrom(s => s.DeliveryPricingTypeId == 2 ? true : false));

            CreateMap<CityMovementDto, CityMovementModel>();

            CreateMap<CityMovementsListDto, CityMovementsListModel>();

            // Both colours use the hex string when IsHexRoleColor is set and the string is not
            // blank after trimming. Otherwise they are built from HSL parts scaled to fractions:
            // hue is divided by 256, saturation and lightness by 100, so hue 128, saturation 50
            // and lightness 50 give FromHsla(0.5, 0.5, 0.5) with full alpha.
            CreateMap<SettingsDto, SettingsModel>()
                .ForMember(m => m.SecondColor, d => d.MapFrom(s => s.IsHexRoleColor && s.SecondColor.Trim().Length > 0 ? Xamarin.Forms.Color.FromHex(s.SecondColor) : Xamarin.Forms.Color.FromHsla(Convert.ToDouble(s.HueSecondColor) / 256, Convert.ToDouble(s.SaturationSecondColor) / 100, Convert.ToDouble(s.LightnessSecondColor) / 100)))
                .ForMember(m => m.PrimaryColor, d => d.MapFrom(s => s.IsHexRoleColor && s.ColorPrimaryColor.Trim().Length > 0 ? Xamarin.Forms.Color.FromHex(s.ColorPrimaryColor) : Xamarin.Forms.Color.FromHsla(Convert.ToDouble(s.HuePrimaryColor) / 256, Convert.ToDouble(s.SaturationPrimaryColor) / 100, Convert.ToDouble(s.LightnessPrimaryColor) / 100)));

            CreateMap<UserSettingsDto, UserSettingsModel>();

            CreateMap<UserInfoDto, UserInfoModel>();

            CreateMap<CustomerDto, CustomerModel>();

            CreateMap<CustomerLoginDto, CustomerLoginModel>();

            CreateMap<CustomertAddressDto, CustomertAddressModel>();

            CreateMap<BannerDto, BannerModel>();
            CreateMap<BannerAnalyticDto, BannerAnalyticModel>();

            CreateMap<CustomerOrdersDto, CustomerOrdersModel>();

            CreateMap<ProductComparisonListDto, ProductComparisonListModel>();

            // The name is shortened through TrimTitle, so long titles end in "...".
            CreateMap<RecentlyViewedProductDto, RecentlyViewedProductModel>()
                .ForMember(m => m.Name, d => d.MapFrom(s => TrimTitle(s.Name)));

            // Only the first entry of Values is kept, trimmed; any further values are dropped.
            CreateMap<ProductComparisonListSpecificationDto, ProductComparisonListSpecificationModel>()
                .ForMember(m => m.Val, d => d.MapFrom(s => s.Values.FirstOrDefault().Trim()));

            CreateMap<AddressOptionsDto, AddressOptionsModel>();
            CreateMap<ValueContainerDto, ValueContainerModel>().ForMember(m => m.Name, d => d.MapFrom(s => s.Name.Trim()));

            CreateMap<WaitingListProductDto, WaitingListStockAlertModel>();

            CreateMap<CheckoutAttributesCustomerDto, CheckoutAttributesCustomerModel>();

            CreateMap<CheckoutDisplayOptionsDto, CheckoutDisplayOptionsModel>();

            CreateMap<CheckoutMethodDto, CheckoutMethodModel>();

            CreateMap<BasicSettingsDto, BasicSettingsModel>();

            // Maps a whole backend response straight to a list of city models, with the conversion
            // handed to BackendResponseAdapter for these two list types.
            CreateMap(typeof(BackendResponse<List<CitiesDto>>), typeof(List<CityModel>))
            .ConvertUsing(new BackendResponseAdapter<List<CitiesDto>, List<CityModel>>());

            // Same adapter path, but the target is the DTO list itself, so no item-level map is
            // applied.
            CreateMap(typeof(BackendResponse<List<CitiesDto>>), typeof(List<CitiesDto>))
            .ConvertUsing(new BackendResponseAdapter<List<CitiesDto>, List<CitiesDto>>());

            CreateMap<ShoppingCartDataDto, ShoppingCartDataModel>();

            // NOTE: Başlığa satır sonu eskileri olduğu için hepsi trimlenidi
            CreateMap<TopicDto, TopicsModel>()
                .ForMember(m => m.Title, d => d.MapFrom(s => s.Title.Trim()));

            CreateMap<PrivacyBannerModelDto, PrivacyBannerModel>();

            CreateMap<AcceptPrivacyBannerModelDto, AcceptPrivacyBannerModel>();

            CreateMap<CustomerFieldModelDto, CustomerFieldModel>();

            CreateMap<BaseStringModelDto, BaseStringModel>();

            CreateMap<ProfilRequestModelDto, ProfilRequestModel>();

            CreateMap<ProfilProfilBasResponseModelDto, ProfilProfilBasResponseModel>();

            CreateMap<ProfilProfilResponseModelDto, ProfilProfilResponseModel>();

            CreateMap<CompanyInfoModelDto, CompanyInfoModel>();


            // Picture URLs become null when the item has no Picture. Each amount that is zero or
            // negative gives a null PriceModel. A positive amount is split by truncation: 7.05
            // gives IntegerPart "7", and the fraction 0.05 is rounded to two places, times 100,
            // giving DecimalPart "05" because of the 00 format. Subscription is filled from
            // ProductDiscountValue.
            CreateMap<ShoppingCartItemModelDto, ShoppingCartItemModel>()
                .ForMember(m => m.PictureUrl, d => d.MapFrom(s => s.Picture == null ? null : s.Picture.ImageUrl))
                .ForMember(m => m.PictureFullSizeUrl, d => d.MapFrom(s => s.Picture == null ? null : s.Picture.FullSizeImageUrl))
                .ForMember(m => m.SubTotal, d => d.MapFrom(s => s.SubtotalWithoutDiscountValue <= 0 ? null :
                    new PriceModel()
                    {
                        DecimalValue = s.SubtotalWithoutDiscountValue,
                        IntegerPart = string.Format("{0:0}", Math.Truncate(s.SubtotalWithoutDiscountValue)),
                        DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.SubtotalWithoutDiscountValue - Math.Truncate(s.SubtotalWithoutDiscountValue), 2) * 100))
                    }))
                .ForMember(m => m.Subscription, d => d.MapFrom(s => s.ProductDiscountValue <= 0 ? null :
                    new PriceModel()
                    {
                        DecimalValue = s.ProductDiscountValue,
                        IntegerPart = string.Format("{0:0}", Math.Truncate(s.ProductDiscountValue)),
                        DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.ProductDiscountValue - Math.Truncate(s.ProductDiscountValue), 2) * 100))
                    }))
                .ForMember(m => m.Discount, d => d.MapFrom(s => s.DiscountValue <= 0 ? null :
                    new PriceModel()
                    {
                        DecimalValue = s.DiscountValue,
                        IntegerPart = string.Format("{0:0}", Math.Truncate(s.DiscountValue)),
                        DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.DiscountValue - Math.Truncate(s.DiscountValue), 2) * 100))
                    }));

            // ExistingCategory takes the DefaultValue of the product attribute with Id 831. It is
            // an empty string when ProductAttributes is null or has no such attribute.
            CreateMap<ProductOverviewDto, ProductOverviewModel>()
                .ForMember(m => m.PriceData, d => d.MapFrom(s => s.ProductPrice.PriceData))
                .ForMember(m => m.ExistingCategory, d => d.MapFrom(s => s.ProductAttributes != null && s.ProductAttributes.Any(a => a.Id == 831) ? s.ProductAttributes.Where(a => a.Id == 831).FirstOrDefault().DefaultValue : ""));
            ;

            // Overview products can also feed the recently viewed list; their names go through
            // TrimTitle.
            CreateMap<ProductOverviewDto, RecentlyViewedProductModel>()
                .ForMember(m => m.PriceData, d => d.MapFrom(s => s.ProductPrice.PriceData))
                .ForMember(m => m.Name, d => d.MapFrom(s => TrimTitle(s.Name)));

            // Product details use the same Id 831 attribute rule for ExistingCategory as the
            // overview map above.
            CreateMap<ProductDetailsModelDto, ProductDetailsModel>()
                .ForMember(m => m.PriceData, d => d.MapFrom(s => s.ProductPrice.PriceData))
                .ForMember(m => m.ExistingCategory, d => d.MapFrom(s => s.ProductAttributes != null && s.ProductAttributes.Any(a => a.Id == 831) ? s.ProductAttributes.Where(a => a.Id == 831).FirstOrDefault().DefaultValue : ""));

            // Details can also be mapped to a recently viewed entry, with the title shortened.
            CreateMap<ProductDetailsModelDto, RecentlyViewedProductModel>()
                .ForMember(m => m.PriceData, d => d.MapFrom(s => s.ProductPrice.PriceData))
                .ForMember(m => m.Name, d => d.MapFrom(s => TrimTitle(s.Name)));

            CreateMap<ProductPictureModelDto, ProductPictureModel>();

            CreateMap<CustomProperties, CustomPropertitesModel>();
            // The source spells the member CustomProperties, so it is routed by hand to
            // CustomPropertites; the map on the previous line handles the element type.
            CreateMap<ProductsDto, ProductsModel>().ForMember(m => m.CustomPropertites, d => d.MapFrom(s => s.CustomProperties));

            // TotalPages is a ceiling division by 18 products per page, with at least one page: 37
            // products give (37 + 17) / 18 = 3, 36 give 53 / 18 = 2, and 0 give 17 / 18 = 0,
            // raised to 1.
            CreateMap<CategoryDetailsDto, CategoryDetailsModel>()
                .ForMember(m => m.PriceRangeFilter, d => d.MapFrom(s => s.PriceRangeFilter))
                .ForMember(m => m.CategoryName, d => d.MapFrom(s => s.CategoryName.Trim()))
                .ForMember(m => m.CategoryTemplateName, d => d.MapFrom(s => s.CategoryTemplateName.Trim()))
                .ForMember(m => m.TotalPages, d => d.MapFrom(s => Math.Max(1, (int)((s.TotalNumberOfProducts + 17) / 18))));
            CreateMap<GiftsModelDto, GiftsModel>();

            // A gift price of zero or less gives no PriceModel; a positive one is split into
            // integer and two-digit parts like the cart amounts.
            CreateMap<GiftsModelDto.GiftModelDto, GiftModel>()
                .ForMember(m => m.Price, d => d.MapFrom(s => s.PriceValue <= 0 ? null :
                    new PriceModel()
                    {
                        DecimalValue = s.PriceValue,
                        IntegerPart = string.Format("{0:0}", Math.Truncate(s.PriceValue)),
                        DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.PriceValue - Math.Truncate(s.PriceValue), 2) * 100))
                    }));

            CreateMap<CountryStateModelDto, CountryStateModel>();

            // Offer prefers the text of the first warning, cut before the first "<", so "Free
            // delivery<br/>..." gives "Free delivery". With no warnings it takes the name of the
            // selected shipping estimate, or null. DisplayTaxShippingInfo and DisplayPriceWithTax
            // are both filled from DisplayPriceWithTax.
            CreateMap<ShoppingCartModelDto, ShoppingCartModel>()
              .ForMember(m => m.Offer, d => d.MapFrom(s => (s.Warnings != null && s.Warnings.Count() > 0) ? s.Warnings.FirstOrDefault().Text.Split("<")[0] : (s.EstimateShipping != null && s.EstimateShipping.Where(a => a.Selected == true).FirstOrDefault().Name != null ? s.EstimateShipping.Where(a => a.Selected == true).FirstOrDefault().Name : null)))
              .ForMember(m => m.CartPrice, d => d.MapFrom(s => s.CartPrice.Value))
              .ForMember(m => m.CartPriceWithoutDiscount, d => d.MapFrom(s => s.CartPriceWithoutDiscount.Value))
              .ForMember(m => m.DisplayTaxShippingInfo, d => d.MapFrom(s => s.DisplayPriceWithTax))
              .ForMember(m => m.TotalDiscount, d => d.MapFrom(s => s.TotalDiscount))
              .ForMember(m => m.DisplayPriceWithTax, d => d.MapFrom(s => s.DisplayPriceWithTax));

            CreateMap<AddressDto, AddressModel>();

            CreateMap<AddressOptionsModelDto, AddressModel>();

            CreateMap<CheckoutAttributesModelDto, CheckoutAttributesModel>();

            CreateMap<PaymentRequestModelDto, PaymentRequestModel>();

            CreateMap<PaymentListModelDto, PaymentListModel>();

            CreateMap<PaymentMetodModelDto, PaymentMetodModel>();

            CreateMap<PaymentConfirmModelDto, PaymentConfirmModel>();

            CreateMap<PaymentResponseListModelDto, PaymentResponseListModel>();

            CreateMap<PaymentResponseModelDto, PaymentResponseModel>();

            CreateMap<ReviewTypesDto, ReviewTypesModel>();

            CreateMap<ProductReviewDto, ProductReviewModel>();

            CreateMap<ProductReviewOverviewDto, ProductReviewOverviewModel>();

            // NumberOfProducts is parsed from the ExistingCategory string with int.Parse, so a
            // non-numeric value makes this mapping fail instead of giving zero.
            CreateMap<SearchProductsModelDto, SearchProductsModel>()
                .ForMember(m => m.CategoryName, d => d.MapFrom(s => s.Name.Trim()))
                .ForMember(m => m.NumberOfProducts, d => d.MapFrom(s => int.Parse(s.ExistingCategory)));

            CreateMap<LocaleResourcesModelDto, LocaleResourcesModel>();


            CreateMap<EstimateShippingDto, EstimateShippingModel>();

            CreateMap<ContainerProduct, SevenSpikesProductModel>();

            // From here on, most maps call ReverseMap so that filter state can also go from models
            // back to DTOs.
            CreateMap<FilterData, FilterModel>().ReverseMap();

            CreateMap<Brand, SevenSpikesFilterBrandModel>().ReverseMap();

            CreateMap<BaseContainerDto, BaseContainerModel>().ForMember(m => m.Name, d => d.MapFrom(s => s.Name.Trim()));
            CreateMap<CommonPostBackSettings, CommonPostBackSettingsModel>().ReverseMap();
            CreateMap<CustomPriceRange, CustomPriceRangeModel>().ReverseMap();
            CreateMap<FilterBlockTemplateSettings, FilterBlockTemplateSettingsModel>().ReverseMap();
            CreateMap<FilteredProducts, FilteredProductsModel>().ReverseMap();
            CreateMap<FilterDiv, FilterDivModel>().ReverseMap();
            CreateMap<FilterPanelData, FilterPanelDataModel>().ReverseMap();
            CreateMap<FilterTemplateSettings, FilterTemplateSettingsModel>().ReverseMap();
            CreateMap<MvcProductBadgeModel, MvcProductBadgeModelModel>().ReverseMap();
            CreateMap<MvcProductPriceModel, MvcProductPriceModelModel>().ReverseMap();
            CreateMap<SpecificationMappings, SpecificationMappingsModel>().ReverseMap();
            CreateMap<ContainerProduct, ContainerProductModel>().ReverseMap();
            CreateMap<FilterBaseContainer, FilterBaseContainerModel>().ReverseMap();
            CreateMap<PriceRange, PriceRangeModel>().ReverseMap();
            CreateMap<Product, ProductModel>().ReverseMap();

            #region Filters
            // Maps a recently viewed model back to the products DTO, which is the opposite
            // direction to the rest of this profile.
            CreateMap<RecentlyViewedProductModel, ProductsDto>();
            CreateMap<FilterData, FilterModel>().ReverseMap();
            CreateMap<FilterModel, BaseFilter>().ReverseMap();
            CreateMap<FilterPanelData, FilterPanelDataModel>().ReverseMap();
            CreateMap<FilterDiv, FilterDivModel>().ReverseMap();
            CreateMap<ValueContainer, ValueContainerModel>().ReverseMap();
            CreateMap<ValueQuantity, ValueQuantityModel>().ReverseMap();
            CreateMap<FilterBaseContainer, FilterBaseContainerModel>().ReverseMap();
            // These are explicit list-to-list maps in both directions for the filter element
            // types.
            CreateMap(typeof(List<FilterDiv>), typeof(List<FilterDivModel>)).ReverseMap();
            CreateMap(typeof(List<ValueContainer>), typeof(List<ValueContainerModel>)).ReverseMap();
            CreateMap(typeof(List<ValueQuantity>), typeof(List<ValueQuantityModel>)).ReverseMap();
            CreateMap(typeof(List<FilterBaseContainer>), typeof(List<FilterBaseContainerModel>)).ReverseMap();
            CreateMap<PriceRangeModel, PriceRange>().ReverseMap();
            CreateMap<PriceRangeModel, CustomPriceRange>().ReverseMap();

            // These map BackendResponse wrappers whose payloads are filter lists, so the whole
            // response can be converted at once through the element maps above.
            CreateMap<BackendResponse<List<FilterData>>, BackendResponse<List<FilterModel>>>().ReverseMap();
            CreateMap<BackendResponse<List<FilterDiv>>, BackendResponse<List<FilterDivModel>>>().ReverseMap();
            CreateMap<BackendResponse<List<ValueContainer>>, BackendResponse<List<ValueContainerModel>>>().ReverseMap();
            CreateMap<BackendResponse<List<ValueQuantity>>, BackendResponse<List<ValueQuantityModel>>>().ReverseMap();
            CreateMap<BackendResponse<List<FilterBaseContainer>>, BackendResponse<List<FilterBaseContainerModel>>>().ReverseMap();
            // Maps a response that wraps filter models onto FilterPanelData, matching members by
            // name.
            CreateMap<BackendResponse<List<FilterModel>>, FilterPanelData>().ReverseMap();
            CreateMap(typeof(BackendResponse<FilterBaseContainerModel>), typeof(FilterBaseContainer)).ReverseMap();
            CreateMap(typeof(BackendResponse<List<FilterBaseContainerModel>>), typeof(List<FilterBaseContainer>)).ReverseMap();
            #endregion
        }
        #region Private Method
        /// <summary>
        /// Titles of more than 23 characters are cut to their first 20 characters plus "...", so
        /// the result never exceeds 23. A 30-character title becomes 23 characters, and one of
        /// exactly 23 is returned unchanged. The value must not be null, because its Length is
        /// read.
        /// </summary>
        private string TrimTitle(string value)
        {
            var trimTitle = string.Empty;

            if (value.Length > 23)
            {
                trimTitle = $"{value.Substring(0, 20)}...";
            }
            else
            {
                trimTitle = value;
            }
            return trimTitle;
        }

        #endregion
    }
}
