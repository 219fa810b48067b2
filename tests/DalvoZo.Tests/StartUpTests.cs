/*
 * Checks the app's start-up against the shared shop fixture: a mandatory update threshold raised
 * in the store server's settings holds a restarted app on the update page, and going offline then
 * online shows and then removes the no-internet page over the tabbed home.
 */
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
    public void BuildBelowTheMandatoryThresholdShowsTheUpdatePageOnly()
    {
        var settings = shop.Store.UpdateSettings.Single(s => s.Store == 2);
        var mandatory = settings.Mandatory;
        // The setting lives in the shared store server, so the old value is restored in finally
        // for the other tests in the collection.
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
        // Going back online should return to the tabbed pages, not a fresh start.
        var screen = shop.Do("online");

        Assert.DoesNotContain("NoInternetConnectionPage", screen);
        Assert.Contains("BottomTabbedContentPage", screen);
    }
}
