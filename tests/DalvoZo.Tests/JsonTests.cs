/*
 * Checks the JSON settings the REST client uses: a card DTO serializes with snake_case names and
 * enum names and reads back equal, and the snake-case policy turns names into lowercase words
 * joined by underscores.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using DalvoZo.Core.ApiClient.Domain.Card;
using DalvoZo.Core.ApiClient.Dtos.Customer;
using DalvoZo.Core.ApiClient.Utilities;
using Xunit;

namespace DalvoZo.Tests;

public class JsonTests
{
    // The options BaseApiService gives the REST client's serializer.
    private static readonly JsonSerializerOptions ClientOptions = new()
    {
        Converters = { new JsonStringEnumConverter() },
        PropertyNamingPolicy = CustomJsonNamingPolicy.SnakeCase,
        AllowTrailingCommas = true
    };

    [Fact]
    public void DtoRoundTripsInSnakeCaseWithEnumNames()
    {
        var card = new CardModelDto { CardId = 7, PreferredCard = true, CardName = "Mine", CardType = CardType.Mastercard, CardNumber = "5555" };

        var json = JsonSerializer.Serialize(card, ClientOptions);

        Assert.Contains("\"card_id\":7", json);
        Assert.Contains("\"preferred_card\":true", json);
        Assert.Contains("\"card_type\":\"Mastercard\"", json);
        // Written even though the test never sets it, so unset properties still appear in the
        // JSON.
        Assert.Contains("\"token_expiration_date\":", json);
        var back = JsonSerializer.Deserialize<CardModelDto>(json, ClientOptions);
        // The with copy takes back's CustomProperties, so the equality check covers every other
        // member.
        Assert.Equal(card with { CustomProperties = back.CustomProperties }, back);
    }

    [Theory]
    [InlineData("OrderId", "order_id")]
    [InlineData("ProductID", "product_i_d")]
    [InlineData("Id", "id")]
    public void SnakeCasePutsUnderscoreBeforeEachInnerCapital(string name, string expected)
    {
        Assert.Equal(expected, CustomJsonNamingPolicy.SnakeCase.ConvertName(name));
    }
}
