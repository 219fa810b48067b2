/*
 * Maps order totals, core subtotals, order items and order details from DTOs to models. Each map
 * is created with MemberList.None, so AutoMapper configuration validation does not check for
 * unmapped members. Amounts become a PriceModel split into integer and two-digit decimal parts.
 * Discounts count only when negative, and other amounts only when positive, except the
 * OrderTotalsDto total, which is always built.
 */
using System;
using AutoMapper;
using DalvoZo.Core.Settings;
using DalvoZo.Core.Converters;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.Storage.Users;
using DalvoZo.Core.ApiClient.Dtos.Users;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Addresses;
using DalvoZo.Core.Models.Addresses;
using DalvoZo.Core.ApiClient.Dtos.Products;
using DalvoZo.Core.ApiClient.Dtos.Langs;
using DalvoZo.Core.ApiClient.Dtos.Orders;
using DalvoZo.Core.Models.Users;
using DalvoZo.Core.Models.Branches;
using DalvoZo.Core.ApiClient.Dtos.Branches;
using DalvoZo.Core.Models.Lang;
using DalvoZo.Core.Models.Orders;

namespace DalvoZo.Core.Mapping
{
    public sealed partial class DomainToModelMappingProfile : Profile
    {
        public DomainToModelMappingProfile()
        {
            // OrderTotal is built even for zero or negative totals. Math.Abs keeps a minus sign
            // out of the decimal part: -3.25 gives IntegerPart "-3" and DecimalPart "25". The
            // discount is null when it is zero or positive, so only a negative value such as
            // -12.40 produces "-12" and "40".
            CreateMap<OrderTotalsDto, OrderTotalsModel>(MemberList.None)
                .ForMember(member => member.OrderTotal, opt =>
                    opt.MapFrom(src => new PriceModel
                    {
                        DecimalValue = src.OrderTotalValue,
                        IntegerPart = $"{Math.Truncate(src.OrderTotalValue):0}",
                        DecimalPart = $"{Math.Abs(Math.Truncate(Math.Round(src.OrderTotalValue - Math.Truncate(src.OrderTotalValue), 2) * 100)):00}"
                    }))
                .ForMember(member => member.OrderTotalDiscount, opt =>
                    opt.MapFrom(src => src.OrderTotalDiscountValue >= 0 ? null : new PriceModel
                    {
                        DecimalValue = src.OrderTotalDiscountValue,
                        IntegerPart = $"{Math.Truncate(src.OrderTotalDiscountValue):0}",
                        DecimalPart = $"{Math.Abs(Math.Truncate(Math.Round(src.OrderTotalDiscountValue - Math.Truncate(src.OrderTotalDiscountValue), 2) * 100)):00}"
                    }));
            // A subtotal of zero or less gives null, and Math.Abs is not needed because only
            // positive values reach the split.
            CreateMap<CoreOrderTotalsModelDto, CoreOrderTotalsModel>(MemberList.None)
                .ForMember(member => member.Subtotal, opt =>
                    opt.MapFrom(src => src.SubtotalValue <= 0 ? null : new PriceModel
                    {
                        DecimalValue = src.SubtotalValue,
                        IntegerPart = $"{Math.Truncate(src.SubtotalValue):0}",
                        DecimalPart = $"{Math.Truncate(Math.Round(src.SubtotalValue - Math.Truncate(src.SubtotalValue), 2) * 100):00}"
                    }));

            // The unit price and the line subtotal each become null when they are zero or
            // negative; for example 4.50 becomes "4" and "50".
            CreateMap<OrderItemDto, OrderItemModel>(MemberList.None)
                .ForMember(member => member.UnitPrice, opt =>
                    opt.MapFrom(src => src.UnitPriceValue <= 0 ? null : new PriceModel
                    {
                        DecimalValue = src.UnitPriceValue,
                        IntegerPart = $"{Math.Truncate(src.UnitPriceValue):0}",
                        DecimalPart = $"{Math.Truncate(Math.Round(src.UnitPriceValue - Math.Truncate(src.UnitPriceValue), 2) * 100):00}"
                    }))
                .ForMember(member => member.SubTotal, opt =>
                    opt.MapFrom(src => src.SubTotalValue <= 0 ? null : new PriceModel
                    {
                        DecimalValue = src.SubTotalValue,
                        IntegerPart = $"{Math.Truncate(src.SubTotalValue):0}",
                        DecimalPart = $"{Math.Truncate(Math.Round(src.SubTotalValue - Math.Truncate(src.SubTotalValue), 2) * 100):00}"
                    }));

            // Unlike OrderTotalsDto, the order total here is null when it is zero or negative. The
            // discount keeps the rule of applying only when negative, with Math.Abs on its decimal
            // part.
            CreateMap<OrderDetailsDto, OrderDetailsModel>(MemberList.None)
                .ForMember(member => member.OrderTotal, opt =>
                    opt.MapFrom(src => src.OrderTotalValue <= 0 ? null : new PriceModel
                    {
                        DecimalValue = src.OrderTotalValue,
                        IntegerPart = $"{Math.Truncate(src.OrderTotalValue):0}",
                        DecimalPart = $"{Math.Truncate(Math.Round(src.OrderTotalValue - Math.Truncate(src.OrderTotalValue), 2) * 100):00}"
                    }))
                .ForMember(member => member.OrderTotalDiscount, opt =>
                    opt.MapFrom(src => src.OrderTotalDiscountValue >= 0 ? null : new PriceModel
                    {
                        DecimalValue = src.OrderTotalDiscountValue,
                        IntegerPart = $"{Math.Truncate(src.OrderTotalDiscountValue):0}",
                        DecimalPart = $"{Math.Abs(Math.Truncate(Math.Round(src.OrderTotalDiscountValue - Math.Truncate(src.OrderTotalDiscountValue), 2) * 100)):00}"
                    }));
        }
    }
}
