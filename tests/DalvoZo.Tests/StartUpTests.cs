using DalvoZo.Core;
using Xamarin.Essentials;
using Xunit;

namespace DalvoZo.Tests;

[Collection("shop")]
public class StartUpTests
{
    private readonly Shop shop;

    public StartUpTests(Shop shop) => this.shop = shop;

    [Fact]
    public async Task StoredCustomerIsLoggedInSilentlyAndHomeShowsTheShop()
    {
        await SecureStorage.SetAsync(Defaults.EmailKey, "customer@dalvozo.test");
        await SecureStorage.SetAsync(Defaults.SecretKey, "Passw0rd!");
        await SecureStorage.SetAsync(Defaults.TokenKey, "");

        var screen = shop.RestartToHome();

        Assert.True(screen.Contains("HomePage"), string.Join("\n", shop.Phone.Lines.Where(l => l.StartsWith("["))));
        foreach (var category in shop.Store.Categories.Where(c => c.ShowOnHomePage && c.ParentId == 0).Take(3))
            Assert.Contains(category.Name, screen);
        Assert.Contains("Adaugă în coș", screen); // a carousel's product tiles
        Assert.Equal("Ana", await SecureStorage.GetAsync(Defaults.FirstNameKey));
        var token = await SecureStorage.GetAsync(Defaults.TokenKey);
        Assert.Equal("customer@dalvozo.test", shop.Store.CustomerByToken(token)?.Email);
    }

    [Fact]
    public void BuildBelowTheMandatoryThresholdShowsTheUpdatePageOnly()
    {
        var settings = shop.Store.UpdateSettings.Single(s => s.Store == 2);
        var mandatory = settings.Mandatory;
        settings.Mandatory = 99;
        try
        {
            var screen = shop.Restart();

            Assert.Contains("UpdateAppPage", screen);
            Assert.DoesNotContain("HomePage", screen);
        }
        finally
        {
            settings.Mandatory = mandatory;
        }
    }

    [Fact]
    public void LosingTheConnectionShowsTheNoInternetPageUntilItComesBack()
    {
        shop.RestartToHome();

        Assert.Contains("NoInternetConnectionPage", shop.Do("offline"));
        var screen = shop.Do("online");

        Assert.DoesNotContain("NoInternetConnectionPage", screen);
        Assert.Contains("BottomTabbedContentPage", screen);
    }
}
