/*
 * Static helpers that each configure one destination member, shaped to be passed as the options
 * argument of a ForMember call. One turns an order total into a PriceModel; the others flatten
 * picture, review and price fields of a product overview DTO onto ProductSimpleModel, adding
 * defaults, an average rating and a discount percentage.
 */
using System;
using AutoMapper;
using Model = DalvoZo.Core.Models;
using Dto = DalvoZo.Core.ApiClient.Dtos;

namespace DalvoZo.Core.Mapping
{
    public sealed partial class DomainToModelMappingProfile : Profile
    {
        /// <summary>
        /// A total of zero or less yields null; a positive total is split the same way as other
        /// prices.
        /// </summary>
        private static void MapOrderTotal(IMemberConfigurationExpression<Dto.Orders.OrderDto, Model.Orders.OrderModel, Model.Products.PriceModel> opt)
        {
            opt.MapFrom(s => s.OrderTotalValue <= 0
                ? null
                : new Model.Products.PriceModel
                {
                    DecimalValue = s.OrderTotalValue,
                    IntegerPart = string.Format("{0:0}", Math.Truncate(s.OrderTotalValue)),
                    DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.OrderTotalValue - Math.Truncate(s.OrderTotalValue), 2) * 100))
                });
        }

        private static void MapFullSizeImageUrl(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, string> opt)
        {
            opt.MapFrom(s => s.DefaultPictureModel.FullSizeImageUrl);
        }

        private static void MapImageUrl(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, string> opt)
        {
            opt.MapFrom(s => s.DefaultPictureModel.ImageUrl);
        }

        private static void MapTotalReviews(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, int> opt)
        {
            opt.MapFrom(s => s.ReviewOverviewModel.TotalReviews);
        }

        /// <summary>
        /// The average rating is RatingSum divided by TotalReviews. The cast to decimal keeps the
        /// fraction, so 14 over 3 gives 4.666… instead of 4. A zero RatingSum short-circuits to 0
        /// without dividing.
        /// </summary>
        private static void MapRating(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, decimal> opt)
        {
            opt.MapFrom(s => s.ReviewOverviewModel.RatingSum != 0
                ? (decimal)s.ReviewOverviewModel.RatingSum / s.ReviewOverviewModel.TotalReviews
                : 0m);
        }

        private static void MapDisableBuyButton(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, bool> opt)
        {
            opt.MapFrom(s => s.ProductPrice.DisableBuyButton);
        }

        private static void MapOldPrice(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, string> opt)
        {
            opt.MapFrom(s => s.ProductPrice.OldPrice);
        }

        /// <summary>
        /// A missing price string falls back to "0".
        /// </summary>
        private static void MapPrice(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, string> opt)
        {
            opt.MapFrom(s => s.ProductPrice.Price ?? "0");
        }

        /// <summary>
        /// A discount label is produced only when there is an old price or a from-price and
        /// OldPriceValue is positive, which also keeps the division safe. For example, 80 against
        /// 120 is 66.67 percent, and 100 minus that is 33.33, rounded to "- 33%".
        /// </summary>
        private static void MapDiscount(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, string> opt)
        {
            opt.MapFrom(s => (!string.IsNullOrWhiteSpace(s.ProductPrice.OldPrice) || s.ProductPrice.HasFromPrice) && s.ProductPrice.OldPriceValue > 0
                ? string.Format("- {0}%", Math.Round(100m - s.ProductPrice.PriceValue / s.ProductPrice.OldPriceValue * 100m))
                : null);
        }

        private static void MapAvailableForPreOrder(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, bool> opt)
        {
            opt.MapFrom(s => s.ProductPrice.AvailableForPreOrder);
        }

        /// <summary>
        /// Gives null when the old price is zero or less, or when it equals the current price;
        /// otherwise it is split into parts.
        /// </summary>
        private static void MapOldPriceModel(IMemberConfigurationExpression<Dto.Catalog.ProductOverviewModelDto, Model.Products.ProductSimpleModel, Model.Products.PriceModel> opt)
        {
            opt.MapFrom(s => s.ProductPrice.OldPriceValue <= 0 || s.ProductPrice.OldPriceValue == s.ProductPrice.PriceValue
                ? null
                : new Model.Products.PriceModel
                {
                    DecimalValue = s.ProductPrice.OldPriceValue,
                    IntegerPart = string.Format("{0:0}", Math.Truncate(s.ProductPrice.OldPriceValue)),
                    DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.ProductPrice.OldPriceValue - Math.Truncate(s.ProductPrice.OldPriceValue), 2) * 100))
                });
        }
    }
}
