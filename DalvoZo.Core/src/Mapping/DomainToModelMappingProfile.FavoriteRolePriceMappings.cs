/*
 * Maps favorites, categories, manufacturers, cart items, product details, reviews and users from
 * DTOs to models. Several PriceColor members pick a colour for the customer's role from
 * Application.Current.Resources, so these maps need a running Xamarin.Forms application whose
 * resources hold the colour keys. Amounts become a PriceModel split into integer and two-digit
 * decimal parts, and a blank product image URL is replaced by "default_product.png".
 */
using AutoMapper;
using DalvoZo.Core.ApiClient.Dtos.Categories;
using DalvoZo.Core.ApiClient.Dtos.Favorite;
using DalvoZo.Core.ApiClient.Dtos.Manufacturers;
using DalvoZo.Core.ApiClient.Dtos.Product;
using DalvoZo.Core.ApiClient.Dtos.ShoppingCarts;
using DalvoZo.Core.ApiClient.Dtos.User;
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Favorite;
using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.Models.User;
using System;
using System.Linq;
using Xamarin.Forms;

namespace DalvoZo.Core.Mapping
{
    public sealed partial class DomainToModelMappingProfile : Profile
    {
        public DomainToModelMappingProfile()
        {
            CreateMap<FavoriteProductAttributeModelDto, FavoriteProductAttributeModel>();
            // Price shows OldPrice when it is set, and Price otherwise. For PriceColor, a resource
            // named after the role itself wins unless the role is "Connect". After that, the named
            // roles each map to their own colour key if present. The last fallback reads
            // PrimaryColor without a ContainsKey check, so that key has to exist.
            CreateMap<FavoriteProductPriceModelDto, FavoriteProductPriceModel>()
                .ForMember(m => m.Price, a => a.MapFrom(s => !string.IsNullOrEmpty(s.OldPrice) ? s.OldPrice : s.Price))
                .ForMember(m => m.PriceColor, a => a.MapFrom(s => Application.Current.Resources.ContainsKey(s.CustomerRole) && s.CustomerRole != "Connect" ? (Color)Application.Current.Resources[s.CustomerRole] : s.CustomerRole == "Connect" && Application.Current.Resources.ContainsKey("VeryGoodRatingColor") ? (Color)Application.Current.Resources["VeryGoodRatingColor"] : s.CustomerRole == "Distribuitor" && Application.Current.Resources.ContainsKey("DarkBackgroundColor") ? (Color)Application.Current.Resources["DarkBackgroundColor"] : s.CustomerRole == "Europa Distribution" && Application.Current.Resources.ContainsKey("EuropeDistributionRoleColor") ? (Color)Application.Current.Resources["EuropeDistributionRoleColor"] : s.CustomerRole == "Partener" && Application.Current.Resources.ContainsKey("DarkerOrange") ? (Color)Application.Current.Resources["DarkerOrange"] : (Color)Application.Current.Resources["PrimaryColor"]));
            // A blank ImageUrl swaps in a new picture DTO that points at the default image, and
            // AutoMapper then maps that DTO like any other picture.
            CreateMap<FavoriteProductModelDto, FavoriteProductModel>()
                .ForMember(m => m.DefaultPictureModel, a => a.MapFrom(s => !string.IsNullOrWhiteSpace(s.DefaultPictureModel.ImageUrl) ? s.DefaultPictureModel : new ProductDetailsModelDto.DefaultPictureModelDto() { ImageUrl = "default_product.png" }));

            // A category with zero products is flagged as IsCategory.
            CreateMap<CategoryModelDto, CategoryModel>()
                .ForMember(m => m.IsCategory, a => a.MapFrom(s => s.NumberOfProducts == 0));
            CreateMap<CategoryResponseModelDto, CategoryResponseModel>();

            CreateMap<ManufacturerModelDto, ManufacturerModel>();
            CreateMap<ManufacturerResponseModelDto, ManufacturerResponseModel>();
            CreateMap<LetterModelDto, LetterModel>();

            CreateMap<ShoppingCartResponseDto, ShoppingCartResponse>();
            // The flat price fields of the cart item are gathered into a nested ProductPriceModel.
            // The picture gets the same default-image fallback as favorites.
            CreateMap<ShoppingCartItemDto, ProductListModel>()
                .ForMember(m => m.ProductPrice, a => a.MapFrom(s => new ProductListModel.ProductPriceModel()
            {
                Price = s.Price,
                OldPrice = s.OldPrice,
                OldPriceValue = s.OldPriceValue,
                PriceValue = s.PriceValue,
                DisableBuyButton = s.DisableBuyButton
            }))
                .ForMember(m => m.DefaultPictureModel, a => a.MapFrom(s => !string.IsNullOrWhiteSpace(s.DefaultPictureModel.ImageUrl) ? s.DefaultPictureModel : new ProductDetailsModelDto.DefaultPictureModelDto() { ImageUrl = "default_product.png" }));

            CreateMap<ProductDetailsModelDto.UserAttributeModelDto, ProductUserAttributeModel>();

            // The price adjustment fills OldPrice as a split PriceModel, and is null when it is
            // zero or negative.
            CreateMap<ProductAttributeValueModelDto, ProductAttributeValueModel>()
                .ForMember(m => m.OldPrice, a => a.MapFrom(s => s.PriceAdjustmentValue <= 0 ? null : new PriceModel { DecimalValue = s.PriceAdjustmentValue, IntegerPart = string.Format("{0:0}", Math.Truncate(s.PriceAdjustmentValue)), DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.PriceAdjustmentValue - Math.Truncate(s.PriceAdjustmentValue), 2) * 100)) }));

            // Old and current prices each become null when they are zero or negative. PriceColor
            // follows the same role order as the favorites map, but it indexes each resource key
            // without checking that the key exists.
            CreateMap<ProductDetailsModelDto.ProductPriceModelDto, ProductPriceModel>()
                        .ForMember(m => m.OldPrice, a => a.MapFrom(s => s.OldPriceValue <= 0 ? null : new PriceModel { DecimalValue = s.OldPriceValue, IntegerPart = string.Format("{0:0}", Math.Truncate(s.OldPriceValue)), DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.OldPriceValue - Math.Truncate(s.OldPriceValue), 2) * 100)) }))
                .ForMember(m => m.Price, a => a.MapFrom(s => s.PriceValue <= 0 ? null : new PriceModel { DecimalValue = s.PriceValue, IntegerPart = string.Format("{0:0}", Math.Truncate(s.PriceValue)), DecimalPart = string.Format("{0:00}", Math.Truncate(Math.Round(s.PriceValue - Math.Truncate(s.PriceValue), 2) * 100)) }))
                        .ForMember(m => m.IsConnectRole, a => a.MapFrom(s => s.CustomerRole == "Connect"))
                        .ForMember(m => m.PriceColor, a => a.MapFrom(s => s.CustomerRole == "Connect" ? (Color)Application.Current.Resources["VeryGoodRatingColor"] : s.CustomerRole == "Distribuitor" ? (Color)Application.Current.Resources["DarkBackgroundColor"] : s.CustomerRole == "Europa Distribution" ? (Color)Application.Current.Resources["EuropeDistributionRoleColor"] : s.CustomerRole == "Partener" ? (Color)Application.Current.Resources["DarkerOrange"] : (Color)Application.Current.Resources["PrimaryColor"]));


            // The four review members are copied explicitly from the same-named source members.
            CreateMap<ProductDetailsModelDto.ReviewOverviewModelDto, ProductReviewOverviewModel>()
                .ForMember(m => m.ProductId, a => a.MapFrom(s => s.ProductId))
                .ForMember(m => m.RatingSum, a => a.MapFrom(s => s.RatingSum))
                .ForMember(m => m.TotalReviews, a => a.MapFrom(s => s.TotalReviews))
                .ForMember(m => m.AverageRating, a => a.MapFrom(s => s.AverageRating));


            // IsProductConnect joins all tags with commas and looks for "connect" with a
            // case-sensitive substring test, so a tag such as "reconnect" also matches. Attributes
            // whose value is "Nu", empty, or starts with the shop link prefix are left out.
            CreateMap<ProductDetailsModelDto, Models.Products.ProductDetailsModel>()
                .ForMember(m => m.IsProductConnect, a => a.MapFrom(s => string.Join(",", s.ProductTags).Contains("connect")))
                .ForMember(m => m.AttributeModel, a => a.MapFrom(s => s.AttributeModel.Where(a => a.AttributeValue != "Nu" && a.AttributeValue != "" && !a.AttributeValue.StartsWith("https://www.shop.example"))));

            CreateMap<ProductReviewsModelDto, ProductReviewsModel>();
            CreateMap<ProductReviewsModelDto.ProductReviewModel, ProductReviewModel>();

            CreateMap<ProductDetailsModelDto.ProductTagModelsDto, ProductTag>();

            // The colour is chosen from RoleName. Every role-specific key is checked with
            // ContainsKey, but unlike the favorites map there is no lookup by the role name
            // itself. PrimaryColor is again read unchecked as the final fallback.
            CreateMap<UserModelDto, UserModel>()
                .ForMember(m => m.PriceColor, a => a.MapFrom(s => s.RoleName == "Connect" && Application.Current.Resources.ContainsKey("VeryGoodRatingColor") ? (Color)Application.Current.Resources["VeryGoodRatingColor"] : s.RoleName == "Distribuitor" && Application.Current.Resources.ContainsKey("DarkBackgroundColor") ? (Color)Application.Current.Resources["DarkBackgroundColor"] : s.RoleName == "Europa Distribution" && Application.Current.Resources.ContainsKey("EuropeDistributionRoleColor") ? (Color)Application.Current.Resources["EuropeDistributionRoleColor"] : s.RoleName == "Partener" && Application.Current.Resources.ContainsKey("DarkerOrange") ? (Color)Application.Current.Resources["DarkerOrange"] : (Color)Application.Current.Resources["PrimaryColor"]));
        }
    }
}
