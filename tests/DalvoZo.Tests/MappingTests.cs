/*
 * Builds the app's mapper and checks that a product details DTO becomes a model whose price values
 * are split into integer and decimal strings, whose role name sets a flag, and whose role colour
 * text becomes a colour.
 */
using DalvoZo.Core.ApiClient.Dtos.Product;
using DalvoZo.Core.Models.Products;
using Xunit;
using static DalvoZo.Core.ApiClient.Dtos.Product.ProductDetailsModelDto;

namespace DalvoZo.Tests;

public class MappingTests
{
    [Fact]
    public async Task ProductDetailsDtoMapsToModelWithItsPrices()
    {
        var mapper = await DalvoZo.Core.Mapping.MapperConfiguration.CreateMapperAsync();
        var dto = new ProductDetailsModelDto
        {
            Id = 12,
            Name = "Chair",
            ProductPrice = new ProductPriceModelDto { Price = "1.234,56 lei", PriceValue = 1234.56m, OldPrice = "1.500,00 lei", OldPriceValue = 1500m, CustomerRole = "Connect", CustomerRoleColor = "#FF0000" }
        };

        var model = mapper.Map<ProductDetailsModel>(dto);

        Assert.Equal("Chair", model.Name);
        Assert.Equal("1.234,56 lei", model.ProductPrice.Price);
        Assert.Equal(1234.56m, model.ProductPrice.PriceValue.DecimalValue);
        // 1234.56 splits into "1234" and "56"; the whole 1500 still gets two decimal digits, "00".
        Assert.Equal(("1234", "56"), (model.ProductPrice.PriceValue.IntegerPart, model.ProductPrice.PriceValue.DecimalPart));
        Assert.Equal(("1500", "00"), (model.ProductPrice.OldPriceValue.IntegerPart, model.ProductPrice.OldPriceValue.DecimalPart));
        // The role name "Connect" sets IsConnectRole.
        Assert.True(model.ProductPrice.IsConnectRole);
        // #FF0000 yields a red channel of 1, since this colour type keeps channels between 0 and
        // 1.
        Assert.Equal(1d, model.ProductPrice.CustomerRoleColor.R);
    }
}
