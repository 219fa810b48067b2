/*
 * AutoMapper profile part that maps address and order-details DTOs to models. Blank address
 * contact fields become null. Order details get a status color from app resources and a
 * free-shipping label, and the subtotal, shipping and redeemed-points prices are each split into
 * an integer part and a two-digit decimal part.
 */
using System;
using System.Linq.Expressions;
using AutoMapper;
using DalvoZo.Core.ApiClient.Domain.Orders;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Dtos.Orders;
using DalvoZo.Core.Models.Orders;
using DalvoZo.Core.Models.Products;
using Xamarin.Forms;

namespace DalvoZo.Core.Mapping
{
    public sealed partial class DomainToModelMappingProfile : Profile
    {
        public DomainToModelMappingProfile()
        {
            #region Common mapping

            // ZipPostalCode, PhoneNumber and FaxNumber map to null when empty or whitespace, so "
            // " becomes null; other members map by name.
            CreateMap<AddressDto, AddressModel>()
                .ForMember(model => model.ZipPostalCode, expression => expression.MapFrom(s => !string.IsNullOrWhiteSpace(s.ZipPostalCode) ? s.ZipPostalCode : null))
                .ForMember(model => model.PhoneNumber, expression => expression.MapFrom(s => !string.IsNullOrWhiteSpace(s.PhoneNumber) ? s.PhoneNumber : null))
                .ForMember(model => model.FaxNumber, expression => expression.MapFrom(s => !string.IsNullOrWhiteSpace(s.FaxNumber) ? s.FaxNumber : null));
            #endregion
            
            #region  Order

            // Colors come from Application.Current.Resources under "Green", "Red", "Blue" and
            // "Orange" (Pending, Cancelled, Processing, any other status), so those resources must
            // exist when mapping runs. Shipping text "0.00 lei" or "0,00 lei" becomes "Gratuit".
            // Each price maps to null at zero or less; otherwise 12.5 gives IntegerPart "12" and
            // DecimalPart "50". For redeemed points the integer part is negated, so 3.25 gives
            // "-3" and "25".
            CreateMap<OrderDetailsDto, OrderDetailsModel>()
                .ForMember(model => model.OrderStatusColor, expression =>
                    expression.MapFrom(s => s.OrderStatusId == (int)OrderStatus.Pending
                        ? (Color)Application.Current.Resources[nameof(Color.Green)]
                        : s.OrderStatusId == (int)OrderStatus.Cancelled
                            ? (Color)Application.Current.Resources[nameof(Color.Red)]
                            : s.OrderStatusId == (int)OrderStatus.Processing
                                ? (Color)Application.Current.Resources[nameof(Color.Blue)]
                                : (Color)Application.Current.Resources[nameof(Color.Orange)]))
                .ForMember(model => model.OrderShipping, expression => expression.MapFrom(s => s.OrderShipping != "0.00 lei" && s.OrderShipping != "0,00 lei" ? s.OrderShipping : "Gratuit"))
                .ForMember(model => model.OrderSubtotal, expression => expression.MapFrom(s => s.OrderSubtotalValue <= 0 ? null : new PriceModel()
                {
                    DecimalValue = s.OrderSubtotalValue,
                    IntegerPart = string.Format("{0:0}", Math.Truncate(s.OrderSubtotalValue)),
                    DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.OrderSubtotalValue - Math.Truncate(s.OrderSubtotalValue), 2) * 100))
                }))
                .ForMember(model => model.OrderShippingModel, expression => expression.MapFrom(s => s.OrderShippingValue <= 0 ? null : new PriceModel
                {
                    DecimalValue = s.OrderShippingValue,
                    IntegerPart = string.Format("{0:0}", Math.Truncate(s.OrderShippingValue)),
                    DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.OrderShippingValue - Math.Truncate(s.OrderShippingValue), 2) * 100))
                }))
                .ForMember(model => model.RedeemedRewardPoints, expression => expression.MapFrom(s => s.RedeemedRewardPointsAmountValue <= 0 ? null : new PriceModel()
                {
                    DecimalValue = s.RedeemedRewardPointsAmountValue,
                    IntegerPart = string.Format("{0:0}", -Math.Truncate(s.RedeemedRewardPointsAmountValue)),
                    DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.RedeemedRewardPointsAmountValue - Math.Truncate(s.RedeemedRewardPointsAmountValue), 2) * 100))
                }));

            #endregion
        }
    }
}
