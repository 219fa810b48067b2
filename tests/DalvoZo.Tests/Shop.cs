extern alias server;
using System.Net;
using System.Net.Sockets;
using DalvoZo.Device;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Store = server::StoreServer.Store;
using StoreServerHost = server::StoreServer.StoreServerHost;

namespace DalvoZo.Tests;

/// <summary>The shop's server stand-in on a free loopback port and the app started on the device, pointed at it.
/// One app runs in the test process, so every test that drives it is in the "shop" collection.</summary>
public sealed class Shop : IDisposable
{
    private readonly WebApplication server;

    public Shop()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();
        var data = Path.Combine(Path.GetTempPath(), "dalvozo-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("DALVOZO_DATA_DIR", data);
        Environment.SetEnvironmentVariable("DALVOZO_API_URL", Url);
        Environment.SetEnvironmentVariable("DALVOZO_IPIFY_URL", Url + "ipify?format=json");
        server = StoreServerHost.Start(Url);
        Phone = new Phone(TextWriter.Null);
        Phone.Launch(typeof(DalvoZo.Droid.MainActivity).Assembly);
    }

    public string Url { get; }

    public Phone Phone { get; }

    public Store Store => server.Services.GetRequiredService<Store>();

    /// <summary>Closes the app (its last activity finishes) and starts it again from the launcher, as a new process.</summary>
    public string Restart()
    {
        // On a phone the restarted app is a new process: an app link it opened before is gone.
        typeof(DalvoZo.Core.App).GetProperty(nameof(DalvoZo.Core.App.UrlRecord)).SetValue(null, null);
        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Android.Runtime.PhoneOS.CurrentActivity?.Finish());
        Phone.Run("wait 0.2");
        var screen = Phone.Launch();
        for (var i = 0; i < 40 && screen.StartsWith("LoadingPage"); i++)
            screen = Phone.Run("wait 0.5"); // as a user waits out the loading page
        return screen;
    }

    /// <summary>Restarts the app and closes the stories it opens with, so the home page shows.</summary>
    public string RestartToHome()
    {
        var screen = Restart();
        for (var i = 0; i < 3 && screen.Contains("StoriesPage"); i++)
            screen = Phone.Run("back");
        return screen;
    }

    /// <summary>Runs a command and returns the screen after it; the number N of "tap {text}" is looked up on the screen.</summary>
    public string Do(string command)
    {
        var words = command.Split(' ', 2);
        if (words.Length == 2 && words[0] is "tap" or "toggle" or "scroll" && !int.TryParse(words[1], out _))
        {
            Phone.Screen();
            var number = Phone.Find(words[1]);
            Assert.True(number > 0, $"nothing to {words[0]} named \"{words[1]}\" on:\n{Phone.Screen()}");
            command = $"{words[0]} {number}";
        }

        return Phone.Run(command);
    }

    public void Dispose() => server.StopAsync().Wait();
}

[CollectionDefinition("shop")]
public sealed class ShopCollection : ICollectionFixture<Shop>
{
}
