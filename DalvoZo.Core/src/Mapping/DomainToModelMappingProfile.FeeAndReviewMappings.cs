using Autofac;
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.Categories;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.Specifications;
using DalvoZo.Core.ApiClient.Dtos.Product;
using DalvoZo.Core.ApiClient.Dtos.FilterSpecification;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using System;
using System.Security.Claims;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.Models.WebApiDataModels;
using SelectListItemDto = DalvoZo.Core.ApiClient.Dtos.Common.SelectListItemDto;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Authentication;

namespace DalvoZo.Core.Mapping
{
    public sealed partial class DomainToModelMappingProfile : Profile
    {
        public DomainToModelMappingProfile()
        {
            CreateMap<CoreSimpleDisplayAddressDto, CoreSimpleDisplayAddress>()
                .ForMember(d => d.IsActiveAddress, s => s.MapFrom(e => e.Selected));

            CreateMap<CoreShippingMethodModelDto, CoreShippingMethodModel>()
                //add only value only to fee
                .ForMember(s => s.Fee, s =>
                    s.MapFrom(m => m.FeeValue <= 0 ?
                    //objectValue type is decimal
                    null : new PriceModel()
                    {
                        /// <summary>
                        /// Gets or sets the object value
                        /// </summary>
                        DecimalValue = m.FeeValue,

                        /// <summary>
                        /// Gets or sets the integer part of the subtotal
                        /// </summary>
                        IntegerPart = string.Format("{0:0}", Math.Truncate(m.FeeValue)),

                        /// <summary>
                        /// Gets or sets the decimal part of the subtotal
                        /// </summary>
                        DecimalPart = string.Format("{0:00}", Math.Truncate((Math.Round(m.FeeValue - Math.Truncate(m.FeeValue), 2) * 100))),
                    }));

            CreateMap<PickupPointDto, PickupPointModel>()
            //add only value only to fee
            .ForMember(s => s.Fee, s =>
                s.MapFrom(m => m.PickupFeeValue <= 0 ?
                //objectValue type is decimal
                null : new PriceModel()
                {
                    /// <summary>
                    /// Gets or sets the object value
                    /// </summary>
                    DecimalValue = m.PickupFeeValue,

                    /// <summary>
                    /// Gets or sets the integer part of the subtotal
                    /// </summary>
                    IntegerPart = string.Format("{0:0}", Math.Truncate(m.PickupFeeValue)),

                    /// <summary>
                    /// Gets or sets the decimal part of the subtotal
                    /// </summary>
                    DecimalPart = string.Format("{0:00}", Math.Truncate((Math.Round(m.PickupFeeValue - Math.Truncate(m.PickupFeeValue), 2) * 100))),
                }));


            CreateMap<SelectListItemDto, CoreSimpleDisplayAddress>()
                .ForMember(d => d.IsActiveAddress, s => s.MapFrom(e => e.Selected));

            CreateMap<SubCategoryModelDto, SubcategorySimpleModel>()
                .ForMember(d => d.Image500, s => s.MapFrom(e => e.PictureModel.FullSizeImageUrl))
                .ForMember(d => d.Image300, s => s.MapFrom(e => e.PictureModel.ImageUrl));

            CreateMap<ProductReviewModelDto, ProductReviewModel>()
                .ForMember(d => d.ReviewerInitialChar, s => s.MapFrom(e => string.IsNullOrWhiteSpace(e.CustomerName) ? ' ' : e.CustomerName.ToUpper()[0]))
                .ForMember(d => d.WrittenOn, s => s.MapFrom(e => e.WrittenOn.ToLocalTime()));

            CreateMap<CustomerProductReviewModelDto, CustomerProductReviewModel>()
                .ForMember(d => d.IsApproved, s => s.MapFrom(e => e.ApprovalStatus == "Aprobat" || e.ApprovalStatus == "Approved"));

            CreateMap<TierPriceModelDto, TierPriceModel>()
                .ForMember(d => d.Price, s => s.MapFrom(e => e.PriceValue <= 0 ? null
                : new PriceModel
                {
                    /// <summary>
                    /// Gets or sets the object value
                    /// </summary>
                    DecimalValue = e.PriceValue,

                    /// <summary>
                    /// Gets or sets the integer part of the subtotal
                    /// </summary>
                    IntegerPart = string.Format("{0:0}", Math.Truncate(e.PriceValue)),

                    /// <summary>
                    /// Gets or sets the decimal part of the subtotal
                    /// </summary>
                    DecimalPart = string.Format("{0:00}", Math.Truncate((Math.Round(e.PriceValue - Math.Truncate(e.PriceValue), 2) * 100))),
                }));
        }
    }
}
