/*
 * Registers AutoMapper maps from checkout API DTOs to the models used for order totals, payment
 * methods and shipping methods. The order-totals map rewrites a zero shipping text to "Gratuit"
 * and turns each amount into a PriceModel that splits it into an integer string and a two-digit
 * fraction string. An amount with no effect on the order maps to null instead.
 */
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.AddProductToCart;
using DalvoZo.Core.ApiClient.Dtos.Catalog.Category;
using DalvoZo.Core.ApiClient.Dtos.Catalog.Manufacturer;
using DalvoZo.Core.ApiClient.Dtos.Catalog.Product;
using DalvoZo.Core.ApiClient.Dtos.Catalog.ProductReview;
using DalvoZo.Core.ApiClient.Dtos.Checkout;
using DalvoZo.Core.ApiClient.Dtos.Common.Setting;
using DalvoZo.Core.ApiClient.Dtos.Customer.Address;
using DalvoZo.Core.ApiClient.Dtos.Customer.Customer;
using DalvoZo.Core.ApiClient.Dtos.Messages.ContactUsField;
using DalvoZo.Core.ApiClient.Dtos.Users;
using DalvoZo.Core.Common;
using DalvoZo.Core.Mapping.ValueConverters;
using DalvoZo.Core.Models.AddProductToCart;
using DalvoZo.Core.Models.Blog;
using DalvoZo.Core.Models.Catalog.Category;
using DalvoZo.Core.Models.Catalog.Manufacturer;
using DalvoZo.Core.Models.Catalog.Product;
using DalvoZo.Core.Models.Catalog.ProductReview;
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.Models.Common.Setting;
using DalvoZo.Core.Models.Customer.Address;
using DalvoZo.Core.Models.Customer.Customer;
using DalvoZo.Core.Models.Messages.ContactUsField;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.Users;
using System;

namespace DalvoZo.Core.Mapping
{
	public sealed partial class DomainToModelMappingProfile : Profile
	{
		/// <summary>
		/// AutoMapper runs this constructor when the profile is added to a configuration, so every
		/// map must be registered here before mapping is used.
		/// </summary>
		public DomainToModelMappingProfile()
		{
			// Shipping and order total become null when zero or below; discount and reward points
			// become null when zero or above, since they are only shown as negatives. For example,
			// a discount of -5.25 truncates to -5, giving IntegerPart "-5", and its fraction -0.25
			// times 100 gives 25 after Abs, giving DecimalPart "25". Shipping 12.347 gives "12"
			// and "35", because the fraction rounds to 0.35 first.
			CreateMap<CoreOrderTotalsModelDto, CoreOrderTotalsModel>()
				.ForMember(c => c.Shipping, s => s.MapFrom(x => x.Shipping != "0.00 lei" &&
																	x.Shipping != "0,00 lei"
																		? x.Shipping
																		: "Gratuit"))
				.ForMember(c => c.ShippingValue, s => s.MapFrom(x => x.ShippingValue <= 0 ? null : new PriceModel
				{
					DecimalValue = x.ShippingValue,
					IntegerPart = string.Format("{0:0}", Math.Truncate(x.ShippingValue)),
					DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(x.ShippingValue - Math.Truncate(x.ShippingValue), 2) * 100m))
				}))
				.ForMember(c => c.DiscountValue, s => s.MapFrom(x => x.DiscountValue >= 0 ? null : new PriceModel
				{
					DecimalValue = x.DiscountValue,
					IntegerPart = string.Format("{0:0}", Math.Truncate(x.DiscountValue)),
					DecimalPart = string.Format("{0:00}", Math.Abs(Math.Truncate(Math.Round(x.DiscountValue - Math.Truncate(x.DiscountValue), 2) * 100m)))
				}))
				.ForMember(c => c.RedeemedRewardPointsAmountValue, s => s.MapFrom(x => x.RedeemedRewardPointsAmountValue >= 0 ? null : new PriceModel
				{
					DecimalValue = x.RedeemedRewardPointsAmountValue,
					IntegerPart = string.Format("{0:0}", Math.Truncate(x.RedeemedRewardPointsAmountValue)),
					DecimalPart = string.Format("{0:00}", Math.Abs(Math.Truncate(Math.Round(x.RedeemedRewardPointsAmountValue - Math.Truncate(x.RedeemedRewardPointsAmountValue), 2) * 100m)))
				}))
				.ForMember(c => c.OrderTotalValue, s => s.MapFrom(x => x.OrderTotalValue <= 0 ? null : new PriceModel
				{
					DecimalValue = x.OrderTotalValue,
					IntegerPart = string.Format("{0:0}", Math.Truncate(x.OrderTotalValue)),
					DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(x.OrderTotalValue - Math.Truncate(x.OrderTotalValue), 2) * 100m))
				}));

			// Selected is mapped explicitly, and the remaining members follow AutoMapper's
			// matching by name.
			CreateMap<CorePaymentMethodModelDto, CorePaymentMethodModel>()
				.ForMember(c => c.Selected, s => s.MapFrom(x => x.Selected));

			// Mirrors the payment-method map, with Selected mapped explicitly.
			CreateMap<CoreShippingMethodModelDto, CoreShippingMethodModel>()
				.ForMember(c => c.Selected, s => s.MapFrom(x => x.Selected));
		}
	}
}
