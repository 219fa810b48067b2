/*
 * Declares one-way AutoMapper maps that turn the app's models (account, checkout, cart, partner,
 * warranty, service sheet, catalog filter and return-request models) into the DTOs sent through
 * the API client. Every map is registered in the constructor, which AutoMapper runs when the
 * profile is added to a mapper configuration. No map here is reversed, so these rules cannot turn
 * DTOs back into models. Members are matched by name, and only the change-password map adds an
 * explicit member rule. Maps for small nested types let AutoMapper convert those types wherever
 * they appear as members of another mapped model.
 */
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.ApiClient.Dtos.Partner;
using DalvoZo.Core.ApiClient.Dtos.Product;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCart;
using DalvoZo.Core.ApiClient.Dtos.Service;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.GuestReturnRequest;
using Address = DalvoZo.Core.Models.Address;
using Catalog = DalvoZo.Core.Models.Catalog;
using Checkout = DalvoZo.Core.Models.Checkout;
using Common = DalvoZo.Core.Models.Common;
using Customers = DalvoZo.Core.Models.Customers;
using Media = DalvoZo.Core.Models.Media;
using Partner = DalvoZo.Core.Models.Partner;
using Products = DalvoZo.Core.Models.Products;
using SevenSpikesModels = DalvoZo.Core.Models.SevenSpikes;
using ShoppingCart = DalvoZo.Core.Models.ShoppingCart;
using Service = DalvoZo.Core.Models.Service;
using SevenSpikes = DalvoZo.Core.ApiClient.Dtos.SevenSpikes;
using GuestReturnRequest = DalvoZo.Core.Models.GuestReturnRequest;
using DalvoZo.Core.Models.SpecificationAtributes;

namespace DalvoZo.Core.Mapping
{
    /// <summary>
    /// Represents the mapping configuration from application models to API client DTOs
    /// </summary>
    public sealed class ModelToDomainMappingProfile : Profile
    {
        #region Ctor

        /// <summary>
        /// Registration order carries no meaning here, because AutoMapper builds the full
        /// configuration after the constructor finishes. A map may therefore rely on nested type
        /// maps declared further down.
        /// </summary>
        public ModelToDomainMappingProfile()
        {
            #region Account
            // No member rules are added, so every reset-password field reaches the DTO only when
            // its name matches a DTO member.
            CreateMap<Customers.ResetPasswordModel, ResetPasswordDto>();
            #endregion

            #region CatalogProduct

            CreateMap<Products.SubscribeModel, SubscribeModelDto>();

            #endregion

            #region GuestReturnRequest
            CreateMap<GuestReturnRequest.OrderDetailsModel, OrderDetailsModelDto>();

            #endregion

            #region Address

            // CoreAddressModel
            CreateMap<Address.CoreAddressModel, CoreAddressDto>();
            #endregion


            #region Checkout
            #endregion


            #region Common

            CreateMap<SelectListItem, SelectListItemDto>();
            CreateMap<Customers.CustomerInfoModel, CustomerInfoModelDto>();
            // The model's CurrentPassword feeds the DTO's OldPassword because the two names
            // differ. Without this rule, name matching would leave OldPassword unset, while every
            // other member is still matched by name.
            CreateMap<Customers.ChangePasswordModel, ChangePasswordModelDto>()
                .ForMember(d => d.OldPassword,
                    m => m.MapFrom(s => s.CurrentPassword));
            #endregion

            #region Checkout
            // Any member of these checkout models whose type is one of the nested models mapped in
            // this block is converted through that type's own map.
            CreateMap<Checkout.CoreOnePageCheckoutModel, CoreOnePageCheckoutModelDto>();
            CreateMap<Checkout.CoreCheckoutConfirmModel, CoreCheckoutConfirmModelDto>();
            CreateMap<ShoppingCart.ShoppingCartItemModel, ShoppingCartItemModelDto>();
            CreateMap<Checkout.CoreOrderTotalsModel, CoreOrderTotalsModelDto>();
            CreateMap<Address.CoreAddressModel, CoreAddressDto>();
            CreateMap<Media.PictureModel, PictureModelDto>();
            CreateMap<Checkout.CoreCheckoutBillingAddressModel, CoreCheckoutBillingAddressModelDto>();
            CreateMap<Checkout.CoreCheckoutShippingAddressModel, CoreCheckoutShippingAddressModelDto>();
            CreateMap<Checkout.CoreSelectShippingMethodModel, CoreSelectShippingMethodModelDto>();
            CreateMap<Checkout.CoreSelectPaymentMethodModel, CoreSelectPaymentMethodModelDto>();
            CreateMap<Checkout.CorePaymentMethodModel, CorePaymentMethodModelDto>();
            // A display address becomes a generic list-item DTO. Only members whose names match
            // are filled, and any other DTO members keep their default values.
            CreateMap<Checkout.CoreSimpleDisplayAddress, SelectListItemDto>();
            CreateMap<Checkout.CoreShippingMethodModel, CoreShippingMethodModelDto>();
            CreateMap<Checkout.PickupPointModel, PickupPointDto>();
            #endregion

            #region Partner
            CreateMap<Partner.PartnerApplyModel, PartnerApplyModelDto>();
            #endregion

            #region Catalog

            #endregion



            #region Common


            #endregion

            #region Customer

            // The single-warranty map is declared beside the collection map, so warranty models
            // held inside the collection model can be converted through it.
            CreateMap<Customers.CustomerWarrantyModel, CustomerWarrantyModelDto>();
            CreateMap<Customers.CustomerWarrantiesModel, CustomerWarrantiesModelDto>();

            #endregion

            #region Common


            #endregion


            #region Service Sheets

            CreateMap<Service.ServiceSheetModel, ServiceSheetModelDto>();

            #endregion

            #region  SevenSpikes.Nop.Web.Models.Catalog

            // Each filter model is mapped next to its group and item models. AutoMapper needs a
            // map for every nested model type it meets inside a parent, so removing one of these
            // leaves a parent containing that type unmappable.
            CreateMap<SevenSpikesModels.AttributeFilterGroupModel, SevenSpikes.AttributeFilterGroupDto>();
            CreateMap<SevenSpikesModels.AttributeFilterItemModel, SevenSpikes.AttributeFilterItemDto>();
            CreateMap<SevenSpikesModels.AttributeFilterModel7SpikesModel, SevenSpikes.AttributeFilterModel7SpikesDto>();
            CreateMap<SevenSpikesModels.FilterGroupModel, SevenSpikes.FilterGroupModelDto>();
            CreateMap<SevenSpikesModels.InStockFilterModel7SpikesModel, SevenSpikes.InStockFilterModel7SpikesDto>();
            CreateMap<SevenSpikesModels.ManufacturerFilterItemModel, SevenSpikes.ManufacturerFilterItemDto>();
            CreateMap<SevenSpikesModels.ManufacturerFilterModel7SpikesModel, SevenSpikes.ManufacturerFilterModel7SpikesDto>();
            CreateMap<SevenSpikesModels.OnSaleFilterModel7SpikesModel, SevenSpikes.OnSaleFilterModel7SpikesDto>();
            CreateMap<SevenSpikesModels.PriceRangeFilterModel7SpikesModel, SevenSpikes.PriceRangeFilterModel7SpikesDto>();
            // The source type comes from the catalog models rather than the filter models, while
            // the target sits with the filter DTOs.
            CreateMap<Catalog.PriceRangeModel, SevenSpikes.PriceRangeDto>();
            CreateMap<SevenSpikesModels.SpecificationFilterGroupModel, SevenSpikes.SpecificationFilterGroupDto>();
            CreateMap<SevenSpikesModels.SpecificationFilterItemModel, SevenSpikes.SpecificationFilterItemDto>();
            CreateMap<SevenSpikesModels.SpecificationFilterModel7SpikesModel, SevenSpikes.SpecificationFilterModel7SpikesDto>();
            CreateMap<SevenSpikesModels.VendorFilterItemModel, SevenSpikes.VendorFilterItemDto>();
            CreateMap<SevenSpikesModels.VendorFilterModel7SpikesModel, SevenSpikes.VendorFilterModel7SpikesDto>();


            #endregion

            #region Return Request
            // The order-item, reason and action maps that follow let members of those types inside
            // a return request be converted through their own maps.
            CreateMap<GuestReturnRequest.ReturnRequestModel, ReturnRequestModelDto>();
            CreateMap<GuestReturnRequest.OrderItemModel, OrderItemModelDto>();
            CreateMap<GuestReturnRequest.ReturnRequestReasonModel, ReturnRequestReasonModelDto>();
            CreateMap<GuestReturnRequest.ReturnRequestActionModel, ReturnRequestActionModelDto>();
            #endregion


        }

        #endregion
    }
}
