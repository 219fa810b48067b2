/*
 * Configures AutoMapper maps from API DTOs to models for pictures, product prices, review averages
 * and stories. Members are renamed, and raw prices become a PriceModel holding a rounded integer
 * string and a two-digit fraction string. A price that is zero or negative maps to null. The maps
 * are registered in the constructor when AutoMapper builds the profile.
 */
using System;
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Media;
using DalvoZo.Core.ApiClient.Dtos.Product;
using DalvoZo.Core.ApiClient.Dtos.Stories;
using DalvoZo.Core.Dtos.User;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Localize;
using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.Stories;
using DalvoZo.Core.Models.Users;

namespace DalvoZo.Core.Mapping
{
    public sealed class DomainToModelMappingProfile: Profile
    {
        public DomainToModelMappingProfile()
        {
            // Id, Picture128Url and PictureSrcSet are copied under the model's names; other
            // members rely on AutoMapper's same-name matching.
            CreateMap<PictureModelDto, PictureModel>()
                .ForMember(dest => dest.PictureId, mo => mo.MapFrom(s => s.Id))
                .ForMember(dest => dest.PictureUrl, mo => mo.MapFrom(s => s.Picture128Url))
                .ForMember(dest => dest.SrcSet, mo => mo.MapFrom(s => s.PictureSrcSet));

            // The value is rounded to two places before truncating, so 9.999 becomes 10.00 and
            // shows as "10" and "00", while 12.347 gives "12" and "35". Discount is set only when
            // an old price exists (non-blank OldPrice text or HasFromPrice) and OldPriceValue is
            // positive, which also keeps the division away from zero: a price of 75 against 100
            // yields "- 25%".
            CreateMap<ProductOverviewProductPriceModelDto, ProductOverviewProductPriceModel>()
                .ForMember(dest => dest.NormalPrice, mo => mo.MapFrom(s => s.PriceValue > 0 ?
                    new PriceModel { DecimalValue = s.PriceValue, IntegerPart = string.Format("{0:0}", Math.Truncate(Math.Round(s.PriceValue, 2))), DecimalPart = string.Format("{0:00}", Math.Round((Math.Round(s.PriceValue, 2) - Math.Truncate(Math.Round(s.PriceValue, 2))) * 100)) } : null))
                .ForMember(dest => dest.OldPriceModel, mo => mo.MapFrom(s => s.OldPriceValue > 0 ?
                    new PriceModel { DecimalValue = s.OldPriceValue, IntegerPart = string.Format("{0:0}", Math.Truncate(Math.Round(s.OldPriceValue, 2))), DecimalPart = string.Format("{0:00}", Math.Round((Math.Round(s.OldPriceValue, 2) - Math.Truncate(Math.Round(s.OldPriceValue, 2))) * 100)) } : null))
                .ForMember(dest => dest.Discount, mo => mo.MapFrom(s => (!string.IsNullOrWhiteSpace(s.OldPrice) || s.HasFromPrice) && s.OldPriceValue > 0 ?
                    string.Format("- {0}%", Math.Round(100 - (s.PriceValue / s.OldPriceValue) * 100)) : null));

            // Price uses the same rounded split as NormalPrice above, read from the nested
            // ProductPrice; HasDiscount mirrors HasFromPrice.
            CreateMap<ProductOverviewModelDto, ProductSimpleModel>()
                .ForMember(dest => dest.Price, mo => mo.MapFrom(s => s.ProductPrice.PriceValue > 0 ? 
                new PriceModel { DecimalValue = s.ProductPrice.PriceValue, IntegerPart = string.Format("{0:0}", Math.Truncate(Math.Round(s.ProductPrice.PriceValue, 2))), DecimalPart = string.Format("{0:00}", Math.Round((Math.Round(s.ProductPrice.PriceValue, 2) - Math.Truncate(Math.Round(s.ProductPrice.PriceValue, 2))) * 100)) } : null))
                .ForMember(dest => dest.HasDiscount, mo => mo.MapFrom(s => s.ProductPrice.HasFromPrice));

            // A rating sum of 14 over 4 reviews gives 3.5; a zero sum yields 0 without dividing.
            CreateMap<ProductReviewOverviewModelDto, ProductReviewOverviewModel>()
                .ForMember(dest => dest.AverageRate, mo => mo.MapFrom(s => s.RatingSum != 0 ? Convert.ToDecimal(s.RatingSum) / Convert.ToDecimal(s.TotalReviews) : 0));

            // Period is converted to decimal with Convert.ToDecimal.
            CreateMap<StoriesModelDto, StoriesModel>()
                .ForMember(dest => dest.Period, mo => mo.MapFrom(s => Convert.ToDecimal(s.Period)));

            CreateMap<StoryModelDto, StoryModel>()
                .ForMember(dest => dest.PictureUrl, mo => mo.MapFrom(s => s.PictureUrl));
        }        
    }
}
